/*
 * The start: loads the game's scene, then reads standard input, one command a line, echoes each
 * ("> command") and prints what it gave. With no input lines it only starts the game and prints
 * the state once. The commands are those of Game.Run. With the argument "loader" it starts at the
 * OBB loader's scene, whose "Start Download" button loads the game's scene.
 *
 * The game keeps its saved progress (PlayerPrefs) in a folder "save" in the current directory,
 * or in the folder the environment variable GAME_SAVE_DIR names.
 */
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string dataDir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
		if (string.IsNullOrEmpty(dataDir)) {
			dataDir = Path.Combine(Directory.GetCurrentDirectory(), "save");
		}

		Game game = Game.Start(dataDir, args.Length > 0 && args[0] == "loader");
		Console.Write(game.TakeOutput());

		int lines = 0;
		string line;
		while ((line = Console.In.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0) {
				continue;
			}
			lines++;
			Console.WriteLine("> " + line);
			if (line.StartsWith("#")) {
				continue;
			}
			Console.Write(game.Run(line));
			Console.Out.Flush();
		}

		if (lines == 0) {
			Console.Write(game.Run("state"));
		}
		return 0;
	}
}
