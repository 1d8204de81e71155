// The Player: the host program's part, as Unity's player does it. It registers the game's scenes
// (built in code, since the engine's scene files are not here), loads the first one and turns
// typed commands into input for the engine stand-in. It draws nothing: `look` lists what is on screen.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.OnSound = delegate(string clip, float volume) { Console.WriteLine("sound: " + clip); };
		Scenes.Register();

		string scene = args.Length > 0 ? args[0] : "Frontend Scene";
		if (!Engine.HasScene(scene))
		{
			Console.Error.WriteLine("No scene named '" + scene + "'");
			return 1;
		}
		Engine.LoadScene(scene);
		Engine.RunFor(0.5f);

		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Run(line.Trim())) break;
		}
		if (Engine.QuitRequested) Console.WriteLine("Application.Quit");
		PlayerPrefs.Save();
		return 0;
	}

	// One typed command; false on quit
	public static bool Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		string rest = words.Length > 1 ? words[1] : "";
		float[] n = Numbers(rest);
		switch (words[0])
		{
			case "look": Console.Write(Look.Screen()); break;
			case "click": if (n.Length == 2) Click(n[0], n[1]); else Usage(); break;
			case "tap":
				Vector3? at = Look.Find(rest);
				if (at.HasValue) Click(at.Value.x, at.Value.y);
				else Console.WriteLine("nothing named '" + rest + "' on screen");
				break;
			case "drag": if (n.Length == 4) Drag(n[0], n[1], n[2], n[3]); else Usage(); break;
			case "key":
				KeyCode key;
				if (Enum.TryParse(rest, out key)) PressKey(key);
				else Console.WriteLine("unknown key '" + rest + "'");
				break;
			case "type": if (!Engine.TypeText(rest)) Console.WriteLine("no keyboard is open"); Engine.RunFor(0.1f); break;
			case "wait": if (n.Length == 1) Engine.RunFor(n[0]); else Usage(); break;
			case "quit": return false;
			default: Usage(); break;
		}
		return true;
	}

	static float[] Numbers(string text)
	{
		string[] parts = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float[] numbers = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])) return new float[0];
		return numbers;
	}

	static void Usage()
	{
		Console.WriteLine("commands: look | click X Y | tap NAME | drag X1 Y1 X2 Y2 | key Escape | type TEXT | wait SECONDS | quit");
	}

	// A person's next input comes after the menus' transitions (0.3 s) have played
	const float AfterInput = 0.4f;

	public static void Click(float x, float y)
	{
		Engine.SetMousePosition(x, y);
		Engine.SetMouseButton(0, true);
		Engine.Step();
		// A person's tap holds the button for at least a frame
		Engine.Step();
		Engine.SetMouseButton(0, false);
		Engine.Step();
		Engine.RunFor(AfterInput);
	}

	public static void Drag(float x1, float y1, float x2, float y2)
	{
		Engine.SetMousePosition(x1, y1);
		Engine.SetMouseButton(0, true);
		Engine.Step();
		const int steps = 8;
		for (int i = 1; i <= steps; i++)
		{
			Engine.SetMousePosition(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
			Engine.Step();
		}
		Engine.SetMouseButton(0, false);
		Engine.Step();
		Engine.RunFor(AfterInput);
	}

	public static void PressKey(KeyCode key)
	{
		Engine.SetKey(key, true);
		Engine.Step();
		Engine.SetKey(key, false);
		Engine.RunFor(0.1f);
	}
}
