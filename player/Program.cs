using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds the Splash scene, runs frames and reads the
/// commands tap, set, wait and show from standard input until its end.
/// </summary>
public static class Program
{
	public static void Main()
	{
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) {
				lines.Add(line);
			}
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Engine.SceneBuilder = Scenes.Build;
		Engine.SceneNames = Scenes.Names;
		Engine.Build("Splash");
		while (!lines.IsCompleted) {
			if (lines.TryTake(out string line)) {
				Console.WriteLine("> " + line);
				Console.Write(Commands.Run(line));
			}
			Commands.Frame();
		}
		// The engine saves the PlayerPrefs when the application quits.
		PlayerPrefs.Save();
	}
}
