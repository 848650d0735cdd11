// The save area's scenes: the title scene that the in-game menu's Quit returns to, and, for the tests,
// a gate in the street that changes what a save keeps on the way to a second location with a checkpoint.
using UnityEngine;

public static partial class Scenes
{
	public const string Title = "core";

	/// <summary>The title scene: the game's main menu is not among these scripts, so it holds nothing.</summary>
	public static void BuildTitle() { }

	/// <summary>Registers the street with the gate, and the yard.</summary>
	public static void RegisterSave()
	{
		RegisterStreetWith(bg =>
		{
			ScriptLayer layer = bg.GetComponentInChildren<ScriptLayer>();
			ScriptInteractiveObject gate = Interactive(layer, "Gate", new Vector3(0, -3, -1));
			ScriptNextDialogFrame next = Next(gate.transform, "To yard", n => { n.location = Yard; n.spawnPoint = 1; });
			Add<ScriptConditionSet>(Obj("Door known", next.transform), s => { s.Variable = "door_known"; s.Value = 1; s.silent = true; });
			Add<ScriptConditionSet>(Obj("Gold", next.transform), s => { s.Variable = "gold"; s.Value = 7; s.silent = true; });
			Add<ScriptItemAdd>(Obj("Key", next.transform), a => { a.item = 0; a.silent = true; });
			Add<ScriptItemAdd>(Obj("Photos", next.transform), a => { a.item = 1; a.quantity = 2; a.silent = true; });
			Add<AddContact>(Obj("Janitor", next.transform), a => a.contact = "janitor");
			Add<BreakPhone>(Obj("Break phone", next.transform));
			gate.actions = new ScriptNextBase[] { next };
		});
		Engine.RegisterScene(Yard, BuildCheckpointYard);
	}

	/// <summary>The yard, east of the street: a second spawn point off its centre and a bench that saves a checkpoint.</summary>
	public static void BuildCheckpointYard()
	{
		ScriptSceneController bg = Location(Yard, 20);
		bg.spawnPoints = new[] { bg.spawnPoints[0], Obj("Spawn east", bg.transform, null, new Vector3(3, 1, 0)).transform };
		ScriptInteractiveObject bench = Interactive(Layer(bg), "Bench", new Vector3(3, -2, -1));
		bench.actions = new ScriptNextBase[] { Next(bench.transform, "Rest", n => n.effect = Add<Checkpoint>(Obj("Checkpoint", n.transform))) };
	}
}
