// The start: begins a new game in slot 1 on the episode's core scene, as the title's New Game would,
// and runs the frame loop on commands read from standard input, one a line: "click X Y" (screen
// pixels, origin top left), "wait SECONDS", "quit".
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		SaveManager.SetCore(Scenes.Core);
		SaveManager.NewGame(1);
		Engine.Run(1f);
		Report();
		string line;
		while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			if (w[0] == "quit") break;
			if (w[0] == "click" && w.Length == 3) Engine.Click(Num(w[1]), Num(w[2]));
			else if (w[0] == "wait" && w.Length == 2) Engine.Run(Num(w[1]));
			else { Console.WriteLine("? click X Y | wait SECONDS | quit"); continue; }
			Report();
		}
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Report()
	{
		ScriptSceneController bg = GameState.Instance != null ? GameState.GetCurBG() : null;
		Console.WriteLine("state: " + (GameState.Instance != null ? GameState.Instance.state.ToString() : "-") + ", location: " + (bg != null ? bg.sceneName : "-"));
		foreach (Engine.DrawItem d in Engine.Drawn)
			if (d.kind != "texture") Console.WriteLine("  " + d);
	}
}
