// The start: the host's part of the engine and no more. It creates the first scene, runs the player
// loop and reads typed commands, one a line, from standard input or from a file given as argument.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		// Invariant culture for new threads and this one, so "frames" and "click X Y" parse
		// numbers such as 1.5 the same on every machine.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// The scene is registered before it is loaded by name, and one frame runs before the first
		// command is read.
		FirstScene.Register();
		Engine.LoadFirstScene(FirstScene.Name);
		Engine.Frame();

		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		// Reading stops at the end of input or once a command has asked to quit.
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			// A failing command prints its message, and the next line is still read.
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		PlayerPrefs.Save();
		return 0;
	}

	static void Run(string line)
	{
		// "click  Load game" gives command "click" and rest "Load game"; with no space, rest is
		// "".
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (command)
		{
			case "frames": Engine.Frames(int.Parse(rest)); break;
			case "click":
				string[] parts = rest.Split(' ');
				// "click Load game" also splits in two, but "Load" is no number, so the text is
				// looked up and clicked at its centre.
				if (parts.Length == 2 && float.TryParse(parts[0], out float x) && float.TryParse(parts[1], out float y)) EngineInput.Click(x, y);
				else
				{
					var item = TextScreen.Find(rest);
					if (item == null) { Console.WriteLine("nothing drawn with the text " + rest); return; }
					EngineInput.Click(item.Rect.center.x, item.Rect.center.y);
				}
				Engine.Frames(2);
				break;
			case "key": EngineInput.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); Engine.Frames(2); break;
			case "type": EngineInput.Type(rest); Engine.Frames(2); break;
			case "screen": Console.Write(TextScreen.Dump()); break;
			// Prints the last 40 log lines; Math.Max keeps the skip at 0 when there are fewer.
			case "log": foreach (string l in UnityEngine.Debug.Lines.Skip(Math.Max(0, UnityEngine.Debug.Lines.Count - 40))) Console.WriteLine(l); break;
			case "quit": Application.Quit(); break;
			default: Console.WriteLine("commands: frames N, click X Y, click TEXT, key NAME, type TEXT, screen, log, quit"); break;
		}
	}
}
