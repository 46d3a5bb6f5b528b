/*
 * Tests of start-up and the top screen, run against a Game harness whose fake server keeps the
 * registered users. Launching must register one user and load products, dramas and the Top music.
 * A failed or missing network must leave the game on Splash behind an error alert. The drama list,
 * the story list and the two tutorial popups must appear as the user's state dictates. Restart
 * relaunches against the same server users, which lets tests tell first-launch behaviour apart
 * from later launches.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TopTests
{
	[Fact]
	public void StartUpRegistersTheUserFetchesProductsAndCatalogueThenLoadsTop()
	{
		using Game game = new Game();
		game.Start();
		// Exactly one user reaches the server, and its uuid matches the one Me holds.
		Assert.Equal(Me.instance.getUuId(), (string)game.Server.Users.Values.Single()["uuid"]);
		Assert.Equal("100001", Me.instance.getUserId());
		Assert.Equal("480", Object.FindObjectOfType<NativeReciver>().GetProductById("11").price);
		Assert.Equal(new[] { "0", "1" }, TDramaManager.instance.get().Select(d => d.drama_id));
		Assert.Contains("BgmPlayer audio=Top playing", game.Show("BgmPlayer"));
		Assert.Contains("Answers LogSignUp", game.Output);
		Assert.Contains("Answers LogLogin", game.Output);

		game.Restart();
		// A relaunch must not sign the user up a second time.
		Assert.Single(game.Output.Split('\n'), line => line.StartsWith("Answers LogSignUp"));
	}

	[Fact]
	public void StartUpWithoutNetworkOrWithAFailedUserShowsTheErrorDialogAndStays()
	{
		using Game game = new Game();
		Application.internetReachability = NetworkReachability.NotReachable;
		Engine.Build("Splash");
		game.Wait(1.5f);
		Assert.Contains("通信", game.Alert());
		// With no reachability the alert appears before any request, so the server never gets a
		// user.
		Assert.Empty(game.Server.Users);

		// The user is loaded, then the catalogue fails.
		Engine.Reset();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Engine.Build("Splash");
		Commands.Frame();
		game.Network(false);
		Assert.Contains("通信", game.Alert());
		// The user request got through before the failure, yet after the wait the scene is still
		// Splash.
		Assert.Single(game.Server.Users);
		game.Wait(1.5f);
		Assert.Equal("Splash", Engine.LoadedLevel);

		Engine.Reset();
		// Here the network is down before the scene is built, so the very first request fails.
		game.Network(false);
		Engine.Build("Splash");
		Assert.Contains("通信", game.Alert());
		game.Wait(1.5f);
		Assert.Equal("Splash", Engine.LoadedLevel);
	}

	[Fact]
	public void TopPlaysAStartVoiceAndShowsThePresentBannerOnlyWhenTheUserHasIt()
	{
		using Game game = new Game();
		game.Start();
		// The start voice is one of three clips, so the pattern accepts StartVoice0 to
		// StartVoice2.
		Assert.Matches("^Canvas/VoicePlayer audio=StartVoice[012] playing volume=0.86", game.Show("Canvas/VoicePlayer"));
		Assert.Contains("Canvas/TopPopUP/PresentBanner", game.Show("Canvas/TopPopUP"));

		// Clearing the flag on the server's copy of the user hides the banner after a relaunch.
		game.Server.Users[Me.instance.getUuId()]["is_present_banner"] = "0";
		game.Restart();
		Assert.DoesNotContain("PresentBanner", game.Show("Canvas/TopPopUP"));
	}

	[Fact]
	public void DramaListShowsEachDramaAndTheBannerWithTheFirstTutorialOnce()
	{
		using Game game = new Game();
		game.Start();
		game.Tap("Canvas", "TappedStart");
		game.Shows("Canvas/DramaListPopUP/Grid", "CampaignBanner(Clone) sprite=campaign");
		// Skip the first dump line, the Grid itself, and keep each child's sprite field: drama
		// banners come in order with the campaign banner last.
		string[] nodes = game.Show("Canvas/DramaListPopUP/Grid").Split('\n').Skip(1).Where(line => line != string.Empty).ToArray();
		Assert.Equal(new[] { "sprite=top_banner_0", "sprite=top_banner_1", "sprite=campaign" }, nodes.Select(line => line.Split(' ')[1]));
		Assert.Contains("Tuto1Popup", game.Show("PopupManager"));

		game.Tap("PopupManager", "CloseTuto1Popup");
		game.Tap("Canvas", "TappedTop");
		game.Tap("Canvas", "TappedStart");
		game.Wait(0.5f);
		Assert.DoesNotContain("Tuto1Popup", game.Show("PopupManager"));
		// Reopening the list does not duplicate entries; the grid still holds three clones.
		Assert.Equal(3, game.Show("Canvas/DramaListPopUP/Grid").Split('\n').Count(line => line.Contains("(Clone) ")));

		// Clearing the cached dramas forces a new fetch, which fails while the network is off.
		TDramaManager.instance.Set(null);
		game.Network(false);
		game.Tap("Canvas", "TappedStart");
		Assert.Contains("通信", game.Alert());
	}

	[Fact]
	public void OpeningADramaMakesItCurrentAndShowsTheStoryListWithTheSecondTutorialOncePerDrama()
	{
		using Game game = new Game();
		game.Start();
		game.Tap("Canvas", "TappedStart");
		game.Shows("Canvas/DramaListPopUP/Grid", "campaign");
		game.Tap("PopupManager", "CloseTuto1Popup");
		game.Tap("Canvas/DramaListPopUP/Grid/1", "TappedThis");
		Assert.Equal("1", TDramaManager.instance.GetCurrent().drama_id);
		Assert.NotEqual(string.Empty, game.Show("Canvas/StoryListPopUP"));
		Assert.Equal(string.Empty, game.Show("Canvas/DramaListPopUP"));
		Assert.Contains("Tuto2Popup", game.Show("PopupManager"));

		game.Tap("PopupManager", "CloseTuto2Popup");
		game.Wait(0.3f);
		// Switching character and visiting the album does not bring drama 1's tutorial back, but
		// drama 0 still shows it once.
		game.Tap("Canvas/TopPopUP/CharaBanner0", "Tapped");
		game.Tap("Canvas", "TappedAlbum");
		game.Tap("Canvas", "TappedStart");
		game.Tap("Canvas/DramaListPopUP/Grid/1", "TappedThis");
		Assert.DoesNotContain("Tuto2Popup", game.Show("PopupManager"));
		game.Tap("Canvas", "TappedStart");
		game.Tap("Canvas/DramaListPopUP/Grid/0", "TappedThis");
		Assert.Contains("Tuto2Popup", game.Show("PopupManager"));
	}
}
