using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the player starts it: the game server stand-in in-process on a free port,
/// the player's scenes, and its commands. Any exception the scripts throw fails the test.
/// </summary>
public class Game : IDisposable
{
	public readonly GameServer Server;
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly string server;

	public Game()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		InAppStore.SetAnswers(false, false);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Server = new GameServer(port, Path.Combine(AppContext.BaseDirectory, "data.json"));
		server = "http://127.0.0.1:" + port;
		Network(true);
		Engine.SceneBuilder = Scenes.Build;
		Engine.SceneNames = Scenes.Names;
		Console.SetOut(output);
	}

	/// <summary>Starts from Splash and waits until the Top scene has started.</summary>
	public Game Start()
	{
		Engine.Build("Splash");
		Assert.True(Until(() => Engine.LoadedLevel == "Top"), "Top was not loaded");
		Wait(0.1f);
		return this;
	}

	/// <summary>Loads Splash again, as the scripts do, and waits until Top has started.</summary>
	public void Restart()
	{
		Application.LoadLevel("Splash");
		Assert.True(Until(() => Engine.LoadedLevel == "Splash"));
		Assert.True(Until(() => Engine.LoadedLevel == "Top"), "Top was not loaded");
		Wait(0.1f);
	}

	/// <summary>Opens the voice-pack list of a character, as its banner and the list button do.</summary>
	public void OpenStoryList(string dramaId)
	{
		Tap("Canvas/TopPopUP/CharaBanner" + dramaId, "Tapped");
		Shows("Canvas/CharaTop", "sprite=charatop_" + dramaId);
		Tap("Canvas", "ViewStoryList");
		Shows("Canvas/StoryList/Scroll/StoryListGrid", "product_thum_");
		Wait(0.3f);
	}

	/// <summary>Points the scripts' requests at the server, or at a closed port as a lost network.</summary>
	public void Network(bool up)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", up ? server : "http://127.0.0.1:1");
	}

	/// <summary>Taps with the network lost: the error dialog shows and nothing under the paths stays
	/// shown. Then the network is back.</summary>
	public void TapOffline(string path, string method, params string[] gone)
	{
		Network(false);
		Tap(path, method);
		Assert.Contains("通信", Alert());
		foreach (string shown in gone) {
			Assert.Equal(string.Empty, Show(shown));
		}
		Network(true);
	}

	/// <summary>What the scripts and the engine printed so far.</summary>
	public string Output
	{
		get { return output.ToString(); }
	}

	public void Tap(string path, string method, string arg = null)
	{
		Assert.Equal(string.Empty, Commands.Tap(path, method, arg));
		Commands.Frame();
	}

	public void Set(string path, string value)
	{
		Assert.Equal(string.Empty, Commands.Set(path, value));
	}

	public string Show(string path)
	{
		return Commands.Show(path);
	}

	public void Wait(float seconds)
	{
		Commands.Wait(seconds);
	}

	public bool Until(Func<bool> done, float seconds = 6f)
	{
		float until = Time.time + seconds;
		while (!done() && Time.time < until) {
			Commands.Frame();
		}
		return done();
	}

	/// <summary>Waits until the path shows the text.</summary>
	public void Shows(string path, string text)
	{
		Assert.True(Until(() => Show(path).Contains(text)), "not shown at " + path + ": " + text + "\n" + Show(path));
	}

	/// <summary>The alert's message, and its OK tapped.</summary>
	public string Alert()
	{
		Assert.True(Until(() => Show("PopupManager/Alert") != string.Empty), "no alert");
		string message = Commands.Find("PopupManager/Alert/AlertMessage").GetComponent<UnityEngine.UI.Text>().text;
		Tap("PopupManager", "TappedAlertButton");
		return message;
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Server.Stop();
		Exception[] errors = Engine.Errors.ToArray();
		Engine.Reset();
		Assert.Empty(errors);
	}
}
