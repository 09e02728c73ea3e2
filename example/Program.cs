/*
 * Reads option pairs, launches the game with the prefs saved in a file, then passes each line of
 * standard input to Commands.Run until input ends or Run returns false. Prefs are written back
 * after every line and once more at the end, one a line as "TYPE KEY=VALUE", sorted by key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the engine's host part on the stand-in, loads Main and reads commands from
/// standard input, one a line. PlayerPrefs are kept in a file between runs, as a phone keeps them.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int width = 800, height = 480, seed = Environment.TickCount;
		string prefsFile = "playerprefs.txt";
		// Options come in pairs; a lone trailing word is ignored, and an unknown option prints
		// usage and exits with code 2.
		for (int i = 0; i + 1 < args.Length; i += 2)
			switch (args[i])
			{
				case "--screen":
					string[] size = args[i + 1].Split('x');
					width = int.Parse(size[0]);
					height = int.Parse(size[1]);
					break;
				case "--prefs": prefsFile = args[i + 1]; break;
				case "--seed": seed = int.Parse(args[i + 1]); break;
				default:
					Console.Error.WriteLine("usage: Example [--screen WxH] [--prefs FILE] [--seed N]");
					return 2;
			}

		Scenes.Launch(width, height, seed, ReadPrefs(prefsFile), Console.WriteLine);
		var commands = new Commands(Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			bool more = true;
			try { more = commands.Run(line); }
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("bad command: " + line); }
			WritePrefs(prefsFile);
			if (!more) break;
		}
		WritePrefs(prefsFile);
		return 0;
	}

	static Dictionary<string, object> ReadPrefs(string file)
	{
		var prefs = new Dictionary<string, object>();
		if (!File.Exists(file)) return prefs;
		foreach (string line in File.ReadAllLines(file))
		{
			int space = line.IndexOf(' '), equals = line.IndexOf('=');
			// "int Best=120" gives key Best and value 120; lines with no space, or with no '='
			// after the first space, are skipped.
			if (space < 0 || equals < space) continue;
			string key = line.Substring(space + 1, equals - space - 1), value = line.Substring(equals + 1);
			switch (line.Substring(0, space))
			{
				case "int": prefs[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
				case "float": prefs[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
				default: prefs[key] = value; break;
			}
		}
		return prefs;
	}

	static void WritePrefs(string file)
	{
		File.WriteAllLines(file, Host.Prefs.OrderBy(p => p.Key).Select(p =>
			(p.Value is int ? "int " : p.Value is float ? "float " : "string ") + p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
	}
}
