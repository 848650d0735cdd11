// Shared start for the tests: the engine is static, so tests run one at a time, each from a fresh
// engine with the example's scenes registered and saves kept in a folder of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	// The game's static fields as they were before any test ran; each test starts from them.
	static Dictionary<FieldInfo, object> _statics;

	protected GameTest()
	{
		Engine.Reset();
		if (_statics == null)
		{
			_statics = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(GameState).Assembly.GetTypes())
				if (!t.IsGenericTypeDefinition)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) _statics[f] = f.GetValue(null);
		}
		foreach (var s in _statics) s.Key.SetValue(null, s.Value);
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		Scenes.Register();
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(Application.persistentDataPath, true);
	}

	/// <summary>Starts a new game in slot 1 on the core scene, as the start does, and runs until the starting location is the current one.</summary>
	protected static void Start()
	{
		SaveManager.SetCore(Scenes.Core);
		SaveManager.NewGame(1);
		Engine.Run(1f);
	}

	protected static GameState.State State { get { return GameState.Instance.state; } }

	protected static string Texts()
	{
		return string.Join("|", Engine.Drawn.Where(d => d.kind == "label").Select(d => d.text));
	}

	protected static int Var(string name)
	{
		return GameVariables.Instance.values[Array.IndexOf(GameVariables.Instance.variables, name)];
	}

	/// <summary>Shows the line of the frame now opening in full, then clicks on; returns what it showed.</summary>
	protected static string Read()
	{
		Engine.Run(1f);
		Engine.Click(500, 600);
		Engine.Frame();
		string seen = Texts();
		Engine.Run(0.5f);
		Engine.Click(500, 600);
		Engine.Run(2f);
		return seen;
	}

	protected static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}
}
