/*
 * Checks saving and loading through the in-game menu and the save manager: a checkpoint written in
 * one run is loaded into a new simulated process to the same state, the menu's save, load,
 * overwrite and quit paths, the modal message box, the adding up of play time, the wiping of a
 * slot before it is rewritten or by a new game, and the refusal of an empty slot or an episode
 * past the last. Menu rows are clicked at fixed GUI points, and the menu's labels are checked as
 * drawn.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Prefs = PreviewLabs.PlayerPrefs;

public class SaveTests : GameTest
{
	// GUI points: the minimized menu's button, the menu's four rows, its minimize button, the message box's buttons
	const float RowX = 775, Row0 = 270, Row1 = 395, Row2 = 490, Row3 = 590;
	/// <summary>
	/// Opens the minimized menu and waits two seconds for it to finish appearing before rows are
	/// clicked.
	/// </summary>
	static void Menu() { Engine.Click(90, 735); Engine.Run(2f); }
	static void Row(float y) { Engine.Click(RowX, y); Engine.Run(0.2f); }
	static void Yes() { Engine.Click(358, 481); Engine.Run(0.2f); }
	static void No() { Engine.Click(665, 481); Engine.Run(0.2f); }
	static void Ok() { Engine.Click(512, 481); Engine.Run(0.2f); }

	/// <summary>
	/// Runs after the base constructor, so the save scenes are registered over the standard ones.
	/// </summary>
	public SaveTests() { Scenes.RegisterSave(); }

	/// <summary>A new process: the engine and the game's statics start afresh; the saves' folder stays.</summary>
	static void NewProcess()
	{
		string dir = Application.persistentDataPath;
		// Constructing a test runs the base constructor again: the engine is reset, statics are
		// restored and a new save folder is made; that new folder is deleted and the old one put
		// back, so the earlier saves are still there.
		new SaveTests();
		Directory.Delete(Application.persistentDataPath, true);
		Application.persistentDataPath = dir;
	}

	/// <summary>
	/// Each held item as its name followed by its quantity, joined by commas, for example
	/// "key1,photo2".
	/// </summary>
	static string Inventory() { return string.Join(",", ScriptInventory.Instance.items.list.Select(i => Items.Instance.itemList[i.id].name + i.quantity)); }

	[Fact]
	public void ACheckpointIsLoadedInANewProcessToTheSameState()
	{
		Start();
		Engine.Click(512, 614);	// the gate: variables, two items, a contact, the broken phone, the yard
		Engine.Run(3f);
		Engine.Click(512, 538);	// the bench's checkpoint
		Engine.Run(0.5f);
		Assert.True(SaveManager.PlayerHasSave(1));
		Assert.False(SaveManager.PlayerHasSave(2));
		Assert.Equal(1, SaveManager.GetEpisodeNumber(1));
		Assert.Equal(7, SaveManager.GetVariable(1, "gold"));
		// The save records four seconds of play time, as HH:MM:SS.
		Assert.Equal("00:00:04", SaveManager.GetSaveTime(1));

		NewProcess();
		Engine.LoadScene(Scenes.Core);	// as Unity opens the scene, with no new game over slot 1
		Engine.Run(1f);
		// Loading the core with no new game starts from the default variables and an unbroken
		// phone; the checkpoint itself is loaded only through the menu below.
		Assert.Equal(new[] { 1, 0, 0 }, GameVariables.Instance.values);
		Assert.False(ScriptPhoneItem.broken);
		Menu();
		Row(Row1);
		Assert.Contains("Auto. Ep. 1\n00:00:04", Texts());
		Row(Row0);
		Engine.Run(4f);
		Assert.Equal(Scenes.Yard, GameState.GetCurBG().sceneName);
		Assert.Equal(GameState.State.NEUTRAL, State);
		// Loading slot 1 restores the location, camera position, variables, items and their
		// quantities, the known contact and the broken phone as they were saved.
		Assert.Equal(new Vector3(23, 1, -10), Camera.main.transform.position);
		Assert.Equal(new[] { 1, 1, 7 }, GameVariables.Instance.values);
		Assert.Equal("key1,photo2", Inventory());
		Assert.True(ScriptPhoneItem.Instance.contacts[1].isKnown);
		Assert.True(ScriptPhoneItem.broken);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheMenuOpensSavesOverwritesOnlyWhenAskedAndCloses()
	{
		Start();
		Menu();
		Assert.Equal(GameState.State.CUTSCENE, State);
		// Each row's text appears twice among the drawn labels, so every expected list names each
		// row twice.
		Assert.Equal("SaveGame|SaveGame|LoadGame|LoadGame|QuitGame|QuitGame", Texts());
		Row(Row0);
		Assert.Equal("Slot 2|Slot 2|Slot 3|Slot 3|Back|Back", Texts());
		// Saving to a free slot needs no confirmation and returns the menu to its top level.
		Row(Row0);	// a free slot is saved at once
		Assert.True(SaveManager.PlayerHasSave(2));
		Assert.Contains("LoadGame", Texts());

		GameVariables.Instance.values[2] = 9;
		Row(Row0);
		Row(Row0);
		Assert.Contains("Attention|Overwrite", Texts());
		// Saving to a slot already in use asks first: No keeps the stored gold at 0, Yes writes
		// the new value 9.
		No();
		Assert.Equal(0, SaveManager.GetVariable(2, "gold"));
		Row(Row0);
		Yes();
		Assert.Equal(9, SaveManager.GetVariable(2, "gold"));

		Row(Row1);
		Assert.StartsWith("Auto. Ep. 0\n00:00|Auto. Ep. 0\n00:00|Episode 1\n00:00:0", Texts());
		Assert.Contains("Slot 3|Slot 3|Back", Texts());
		Row(Row3);
		Engine.Click(945, 107);	// minimize
		Engine.Run(2f);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Contains(Engine.Drawn, d => d.kind == "button" && d.rect.y > 700);

		// The door's dialog hides the minimized menu button until the dialog is finished and the
		// state is back to NEUTRAL.
		Engine.Click(281, 384);	// the door's dialog hides the menu
		Engine.Run(1f);
		Assert.DoesNotContain(Engine.Drawn, d => d.kind == "button" && d.rect.y > 700);
		Engine.Run(2f);
		Engine.Click(500, 600);
		Engine.Run(0.5f);
		Engine.Click(500, 600);
		Engine.Run(1f);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Contains(Engine.Drawn, d => d.kind == "button" && d.rect.y > 700);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheMessageBoxIsModalAndHandsItsAnswerToTheMenu()
	{
		Start();
		Menu();
		Row(Row3);
		Assert.StartsWith("Attention|QuitFromMenu", Texts());
		Assert.Equal(new[] { "Yes", "No" }, Engine.Drawn.Where(d => d.kind == "button" && !string.IsNullOrEmpty(d.text)).Select(d => d.text));
		// A click on the Save row under the box changes nothing: the menu stays where it was.
		Row(Row0);	// the menu's Save under the box takes no click
		Assert.StartsWith("Attention|QuitFromMenu|SaveGame", Texts());
		No();
		Assert.Equal("SaveGame|SaveGame|LoadGame|LoadGame|QuitGame|QuitGame", Texts());
		Row(Row3);
		Yes();
		Assert.Equal(Scenes.Title, Application.loadedLevelName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlayTimeCarriesOverMinutesAndHours()
	{
		Start();
		SaveManager.Save(2);
		// 01:59:50 is 7190 seconds; adding the 75.5 seconds run gives 7265.5, saved as 7265
		// seconds, which is 02:01:05, carrying over both the minutes and the hours.
		SaveManager.oldTime = "01:59:50";
		Engine.Run(75.5f);
		SaveManager.Save(2);
		Assert.Equal("02:01:05", SaveManager.GetSaveTime(2));
	}

	[Fact]
	public void ASlotIsWipedBeforeItIsRewrittenAndByANewGame()
	{
		Start();
		SaveManager.AddGold(1, 5);
		SaveManager.AddGold(1, 2);
		// Gold added to a slot adds up under its own key (5 + 2 = 7), and saving that slot removes
		// the key.
		Assert.Equal(7, Prefs.GetInt("1_inv_itemGold"));
		SaveManager.Save(1);
		Assert.False(Prefs.HasKey("1_inv_itemGold"));

		SaveManager.AddGold(1, 5);
		SaveManager.SetCore(Scenes.Core);
		SaveManager.NewGame(1);
		Assert.False(Prefs.HasKey("1_inv_itemGold"));
		Assert.Equal(0, SaveManager.GetEpisodeNumber(1));
		Engine.Run(1f);
		Assert.Equal(Scenes.Street, GameState.GetCurBG().sceneName);
		SaveManager.SetStageNumber(2);
		Assert.Equal(2, GameVariables.Instance.values[0]);
		SaveManager.Save(1);
		SaveManager.NewGame(2);
		// A new game in slot 2 leaves slot 1's save, with its stage number 2, in place.
		Assert.Equal(2, SaveManager.GetEpisodeNumber(1));	// another player's new game keeps slot 1
		Assert.True(SaveManager.PlayerHasSave(2));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnEmptySlotAndAnEpisodePastTheLastAreRefused()
	{
		Start();
		Menu();
		Row(Row1);
		// In the load list, this row is slot 3, still empty, so a warning opens.
		Row(Row2);
		Assert.StartsWith("Warning|EmptySlot", Texts());
		Ok();
		// The episode is set one past the last, so the slot saved below cannot be loaded.
		GameVariables.Instance.values[0] = EpisodeLocker.LAST_EPISODE + 1;
		Row(Row3);
		Row(Row0);
		Row(Row1);	// saved to slot 3
		Row(Row1);
		Row(Row2);
		Assert.StartsWith("Warning|InvalidSlot", Texts());
		Ok();
		Engine.Run(1f);
		// After the refusal, the menu stays open and the street remains the current location.
		Assert.Equal(GameState.State.CUTSCENE, State);
		Assert.Equal(Scenes.Street, GameState.GetCurBG().sceneName);
		Assert.Empty(Engine.Errors);
	}
}
