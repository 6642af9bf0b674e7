// The start: builds the scenes, loads the boot scene and runs the game on commands read from standard
// input (see README). Its one argument is the settings file (default example/settings.txt).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		var settings = File.ReadAllLines(args.Length > 0 ? args[0] : "example/settings.txt")
			.Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
		PlayerPrefs.FilePath = settings["PlayerPrefs"];
		Scenes.Register(settings["JsonUrl"]);
		Engine.LoadScene("Boot");
		var host = new Host();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) host.Run(line);
		PlayerPrefs.Save();   // the end of the input closes the application, which writes the prefs as Unity does
	}
}
