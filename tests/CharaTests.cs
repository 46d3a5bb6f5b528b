/*
 * Checks the character screens opened from the top popup: the character top, the profile, the
 * voice-pack list with its special packs, sample voices and opening a pack. Most tests tap first
 * with the network down through Game.TapOffline, then again with it up. This shows each screen
 * needs a download and leaves nothing open when the download fails. Once a sprite is loaded it is
 * kept, so reopening a screen shows it with no loading view.
 */
using UnityEngine;
using Xunit;

public class CharaTests
{
	[Fact]
	public void CharacterTopDownloadsItsSpriteOnceUnderTheLoadingOverlay()
	{
		using Game game = new Game();
		game.Start();
		game.TapOffline("Canvas/TopPopUP/CharaBanner1", "Tapped", "Loading/LoadingView", "Canvas/CharaTop");
		// A second tap during the download returns no error, and the selected character is already
		// set.
		Assert.Equal(string.Empty, Commands.Tap("Canvas/TopPopUP/CharaBanner1", "Tapped", null));
		Assert.Equal("1", TDramaManager.instance.selectedChara);
		// The loading overlay stays up until the sprite arrives, then goes.
		Assert.NotEqual(string.Empty, game.Show("Loading/LoadingView"));
		game.Shows("Canvas/CharaTop", "Canvas/CharaTop/Image sprite=charatop_1");
		Assert.Equal(string.Empty, game.Show("Loading/LoadingView"));

		game.Tap("Canvas", "CloseCharaTop");
		Assert.True(game.Until(() => game.Show("Canvas/CharaTop") == string.Empty));
		// Commands.Tap runs no frame, so the sprite must come at once from the kept asset.
		Commands.Tap("Canvas/TopPopUP/CharaBanner1", "Tapped", null);
		Assert.Contains("sprite=charatop_1", game.Show("Canvas/CharaTop"));
		Assert.Equal(string.Empty, game.Show("Loading/LoadingView"));
	}

	[Fact]
	public void ProfileDownloadsTheSelectedCharactersSpriteOnce()
	{
		using Game game = new Game();
		game.Start();
		game.Tap("Canvas/TopPopUP/CharaBanner0", "Tapped");
		game.TapOffline("Canvas", "ViewProfile", "Loading/LoadingView", "Canvas/Profile");
		game.Tap("Canvas", "ViewProfile");
		game.Shows("Canvas/Profile", "Canvas/Profile/Image sprite=profile_0");
		// The profile sprite is kept in the manager's asset dictionary under its name.
		Assert.True(TDramaManager.instance.Assetes.ContainsKey("profile_0"));
		game.Tap("Canvas", "CloseProfile");
		Assert.True(game.Until(() => game.Show("Canvas/Profile") == string.Empty));
		Commands.Tap("Canvas", "ViewProfile", null);
		Assert.Contains("sprite=profile_0", game.Show("Canvas/Profile"));
	}

	[Fact]
	public void VoicePackListShowsEachPackAndLocksTheSpecialOnesUntilEveryPaidPackIsBought()
	{
		using Game game = new Game();
		game.Start();
		game.OpenStoryList("0");
		string grid = "Canvas/StoryList/Scroll/StoryListGrid/";
		game.Shows(grid + "0", "Thum sprite=product_thum_1");
		string free = game.Show(grid + "0");
		Assert.Contains("VoicePackTitile \"V O I C E  P A C K   #1\"", free);
		Assert.Contains("Titile \"第1話\"", free);
		Assert.Contains("StoryTitile \"はじまり\"", free);
		Assert.Contains("StoryDetail \"出会いの朝\"", free);
		// Pack 1 is free: it shows the free icon and the read button, and no buy button.
		Assert.Contains("/FreeIcon", free);
		Assert.Contains("/PaidBtn", free);
		Assert.DoesNotContain("/BuyBtn", free);
		string paid = game.Show(grid + "1");
		Assert.Contains("/BuyBtn", paid);
		Assert.DoesNotContain("/FreeIcon", paid);
		Assert.DoesNotContain("/PaidBtn", paid);
		// Both special rows stay locked while any paid pack is unbought.
		Assert.Contains("SpecialVoiceListNode(Clone)/NoClear", game.Show("Canvas/StoryList/Scroll/SpecialStoryListGrid/0"));
		Assert.Contains("SpecialStoryListNode(Clone)/NoClear", game.Show("Canvas/StoryList/Scroll/SpecialStoryListGrid/1"));
		// The first visit opens the first pack by itself.
		game.Shows("Canvas/ProlougePopUP", "backGroundImage sprite=bg_1_1");

		game.Tap("Canvas", "CloseProlougePopUP");
		game.Tap("Canvas/StoryList", "CloseDetailPopUp");
		// Packs 2 and 3 are all the paid packs of this character, so a reload unlocks both special
		// rows.
		TDramaManager.instance.UpDateIsPurchased("2");
		TDramaManager.instance.UpDateIsPurchased("3");
		game.Tap("Canvas", "ReLoadStoryList");
		Assert.Contains("/PaidBtn", game.Show(grid + "1"));
		Assert.Contains("SpecialVoiceListNode(Clone)/PaidBtn", game.Show("Canvas/StoryList/Scroll/SpecialStoryListGrid/0"));
		Assert.Contains("SpecialStoryListNode(Clone)/PaidBtn", game.Show("Canvas/StoryList/Scroll/SpecialStoryListGrid/1"));

		game.Tap("Canvas", "CloseStoryList");
		Assert.True(game.Until(() => game.Show("Canvas/StoryList") == string.Empty));
	}

	[Fact]
	public void SampleVoiceDownloadsAndPlaysOnTheVoicePlayer()
	{
		using Game game = new Game();
		game.Start();
		// Setting isFirst_1 skips the first-visit prologue, so the list stays in front.
		PlayerPrefs.SetInt("isFirst_1", 1);
		game.OpenStoryList("1");
		game.TapOffline("Canvas/StoryList/Scroll/StoryListGrid/2", "TappedSampleVoice", "Loading/LoadingView");
		game.Tap("Canvas/StoryList/Scroll/StoryListGrid/2", "TappedSampleVoice");
		game.Shows("Canvas/VoicePlayer", "audio=sample_01_07 playing volume=0.86");
	}

	[Fact]
	public void OpeningAPackReadsAFreeOneAndOffersToBuyOrShowsTheLockForTheOthers()
	{
		using Game game = new Game();
		game.Start();
		PlayerPrefs.SetInt("isFirst_0", 1);
		game.OpenStoryList("0");
		string grid = "Canvas/StoryList/Scroll/StoryListGrid/";
		game.Shows(grid + "1", "product_thum_2");
		game.Tap(grid + "1", "TappedThis");
		string buy = game.Show("Canvas/StoryList/BuyPopup");
		Assert.Contains("Icon sprite=product_thum_2", buy);
		Assert.Contains("PackTitle \"V O I C E  P A C K   #2\"", buy);
		Assert.Contains("StoryTitle \"放課後\"", buy);
		Assert.Contains("Description \"ふたりの教室\"", buy);

		game.Tap("Canvas/StoryList/Scroll/SpecialStoryListGrid/0", "TappedThis");
		game.Shows("Canvas/SpecialVoicePackPopup", "StoryTitile \"『特典』\"");
		// A special pack opens its own popup and leaves no situation selected.
		Assert.Equal(-1, TDramaManager.instance.selectIndex);

		game.Tap(grid + "1", "TappedRead");
		// Read on an unbought pack opens the detail popup with its price and no read button.
		string detail = game.Show("Canvas/StoryList/DetailPopup");
		Assert.Contains("BuyBtn/Text \"480円で購入\"", detail);
		Assert.DoesNotContain("ReadBtn", detail);

		// Its lines, then its bundles, fail to load; each time the list stays, with the error dialog.
		game.TapOffline(grid + "0", "TappedRead", "Loading/LoadingChara");
		game.Tap(grid + "0", "TappedRead");
		// The network is cut only after bg_1_1 appears in the printed output, so this failure
		// falls in the bundle stage.
		Assert.True(game.Until(() => game.Output.Contains(" :00: bg_1_1")));
		game.Network(false);
		Assert.Contains("通信", game.Alert());
		// After the failure, neither the loading view nor the prologue may remain.
		Assert.Equal(string.Empty, game.Show("Loading/LoadingChara") + game.Show("Canvas/ProlougePopUP"));
		game.Network(true);

		game.Tap(grid + "0", "TappedRead");
		Assert.NotEqual(string.Empty, game.Show("Loading/LoadingChara"));
		game.Shows("Canvas/ProlougePopUP", "backGroundImage sprite=bg_1_1");
		Assert.Equal(string.Empty, game.Show("Loading/LoadingChara"));
		// A successful open loads every bundle the pack uses: backgrounds, voices, stills and the
		// sound effect.
		foreach (string bundle in new[] { "bg_1_1", "bg_1_2", "voice_1_1", "voice_1_3", "still_1_a", "still_1_b", "se_door" }) {
			Assert.True(TDramaManager.instance.Assetes.ContainsKey(bundle), bundle);
		}
	}
}
