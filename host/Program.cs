// The game's start: does Unity's part (the scenes, the player loop, typed commands from standard input).
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		NorvitiaPlatform.PlatformType platform = NorvitiaPlatform.PlatformType.PC;
		NorvitiaPlatform.RegistrationType registration = NorvitiaPlatform.RegistrationType.Free;
		string data = "./userdata";
		for (int i = 0; i < args.Length; i++)
		{
			// Flags come in pairs: ++i steps onto the value, so args[i - 1] below is the flag
			// itself.
			string value = i + 1 < args.Length ? args[++i] : string.Empty;
			// Any flag that is not one of the three, and an empty --data value, fails the check
			// and prints the usage.
			bool ok = args[i - 1] == "--platform" ? Named(value, out platform)
				: args[i - 1] == "--registration" ? Named(value, out registration)
				: args[i - 1] == "--data" && (data = value).Length > 0;
			if (!ok)
			{
				Console.Error.WriteLine("usage: Host [--platform NAME] [--registration Free|Demo|Trial] [--data DIR]");
				return 2;
			}
		}
		// Full parses as a name but is still refused, so only Free, Demo and Trial reach the
		// platform settings.
		if (registration == NorvitiaPlatform.RegistrationType.Full)
		{
			Console.Error.WriteLine("--registration Full is refused: a full registration comes from a purchase, and the store stand-in answers unpaid.");
			return 2;
		}
		NorvitiaPlatform.platformType = platform;
		NorvitiaPlatform.registrationType = registration;
		// A trailing slash is dropped, so "./userdata/" and "./userdata" name the same folder.
		Scenes.Start(data.TrimEnd('/'));
		Commands commands = new Commands();
		string line;
		// Quitting is checked before each read, so no further line is taken once a command has
		// quit.
		while (!Application.Quitting && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			string said = commands.Run(line);
			if (said.Length > 0)
				Console.WriteLine(said);
		}
		if (!Application.Quitting)
			Application.Quit();
		return 0;
	}

	// an enum value given by its name (not a number, not None)
	static bool Named<T>(string value, out T result) where T : struct
	{
		// Enum.TryParse also accepts numbers such as "3" and comma lists; the name check refuses
		// those.
		return Enum.TryParse(value, true, out result) && value != "None" && Array.Exists(Enum.GetNames(typeof(T)), n => n.Equals(value, StringComparison.OrdinalIgnoreCase));
	}
}
