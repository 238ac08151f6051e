// Starts the game as the host does, on a platform and a registration, with its saves in a temporary folder, and
// drives it with the host's commands. The engine and the game's globals are static: tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public class Game : IDisposable
{
	public readonly string Dir;
	public readonly Commands Commands = new Commands { RealTime = false };

	public Game(NorvitiaPlatform.PlatformType platform = NorvitiaPlatform.PlatformType.PC,
		NorvitiaPlatform.RegistrationType registration = NorvitiaPlatform.RegistrationType.Free, string dir = null)
	{
		Dir = dir ?? Path.Combine(Path.GetTempPath(), "mahjong-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Dir);
		NorvitiaPlatform.platformType = platform;
		NorvitiaPlatform.registrationType = registration;
		Scenes.Start(Dir);
	}

	/// <summary>
	/// Runs the command lines in order; returns what they said, one answer a line.
	/// </summary>
	public string Run(params string[] lines)
	{
		string said = string.Empty;
		foreach (string line in lines)
			said += Commands.Run(line) + "\n";
		return said.Trim('\n');
	}

	/// <summary>
	/// Plays the board in hand to its end (or that many matches) as a player does: two free tiles of one face at a
	/// time (free ones show without the locked tint), then a second for the finish; on a first start that is the
	/// tutorial's board.
	/// </summary>
	public Game PlayOut(int matches = 100)
	{
		for (int n = 0; n < matches; n++)
		{
			IGrouping<string, Match> pair = Regex.Matches(Show("Board"), @"(Tile-\d+) <([^ >]+)>").Cast<Match>()
				.GroupBy(m => m.Groups[2].Value).FirstOrDefault(p => p.Count() > 1);
			if (pair == null)
				break;
			Run("click " + pair.First().Groups[1].Value, "click " + pair.Last().Groups[1].Value);
		}
		Run("wait 1");
		return this;
	}

	public string Show(string path = "")
	{
		return Commands.Run(("show " + path).Trim());
	}

	/// <summary>
	/// Quits and starts the game again on the same saves, as a player does.
	/// </summary>
	public Game Restart()
	{
		Application.Quit();
		return new Game(NorvitiaPlatform.platformType, NorvitiaPlatform.registrationType, Dir);
	}

	public void Dispose()
	{
		Engine.Reset();
		try
		{
			Directory.Delete(Dir, true);
		}
		catch (IOException)
		{
		}
	}
}
