/*
 * Opens the album from banner 1's character top and checks how its rows render and play voices. It
 * also checks how the detail popup and the rows hand over to the story list or the prologue.
 * OpenAlbum waits for row 7's thumbnail before returning, so each test reads a fully built grid.
 * Playing keeps only the first line of the album's Show text, which carries the album's own audio
 * state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AlbumTests
{
	const string Rows = "Canvas/Album/Scroll/Grid/";

	static Game OpenAlbum()
	{
		Game game = new Game();
		game.Start();
		game.Tap("Canvas/TopPopUP/CharaBanner1", "Tapped");
		game.Tap("Canvas", "TappedAlbum");
		// Row 7 is the special pack; waiting on its thumbnail means rows 1 to 7 are already built.
		game.Shows(Rows + "7", "Thum sprite=product_thum_8");
		return game;
	}

	static string Playing(Game game)
	{
		// The album's own line comes first, e.g. "Canvas/Album audio=voice_5_2 stopped", and its
		// children's lines follow.
		return game.Show("Canvas/Album").Split('\n')[0];
	}

	[Fact]
	public void AlbumRowsShowEachPackAndPlayItsVoicesInOrderOneByOneOrNotAtAll()
	{
		using Game game = OpenAlbum();
		string open = game.Show(Rows + "1");
		Assert.Contains("Titile \"V O I C E  P A C K   #1\"", open);
		Assert.Contains("Title_Text \"はじまり\"", open);
		Assert.Contains("/PlayBtn", open);
		Assert.Contains("voice_5_1/Titile \"おはよう\"", open);
		// Row 3 is unbought: it offers a buy button and masks its voice titles.
		string bought = game.Show(Rows + "3");
		Assert.Contains("/BuyButton", bought);
		Assert.Contains("voice_6_1/Titile \"??????\"", bought);
		string special = game.Show(Rows + "7");
		Assert.Contains("Titile \"特典ボイスパック\"", special);
		Assert.Contains("/NoOpen", special);

		// On an unbought row, neither auto play nor tapping a voice starts any audio.
		game.Tap(Rows + "3", "TappedAutoPlay");
		game.Tap(Rows + "3/Grid/0", "TappedThis");
		game.Wait(0.5f);
		Assert.StartsWith("Canvas/Album audio=none", Playing(game));

		// Auto play needs a download first; offline, the error shows and no loading view stays up.
		game.TapOffline(Rows + "1", "TappedAutoPlay", "Loading/LoadingView");
		game.Tap(Rows + "1", "TappedAutoPlay");
		// Auto play steps through row 1 in order, from voice_5_1 to voice_5_2, with no further
		// tap.
		game.Shows("Canvas/Album", "Album audio=voice_5_1 playing");
		Assert.Contains("voice_5_1/PlayButton sprite=StopImage", game.Show(Rows + "1"));
		game.Shows("Canvas/Album", "Album audio=voice_5_2 playing");
		Assert.Contains("voice_5_1/Titile \"おはよう\"", game.Show(Rows + "1"));
		game.Tap(Rows + "1", "TappedStop");
		Assert.Contains("audio=voice_5_2 stopped", Playing(game));

		// Tapping a voice starts it, and tapping the same voice again stops it.
		game.Tap(Rows + "1/Grid/2", "TappedThis");
		game.Shows("Canvas/Album", "Album audio=voice_5_3 playing volume=0.86");
		game.Tap(Rows + "1/Grid/2", "TappedThis");
		game.Wait(0.3f);
		Assert.Contains("audio=voice_5_3 stopped", Playing(game));
	}

	[Fact]
	public void AlbumRowsLeadToTheListOrThePrologueAndTheDetailPopupShowsExactlyOneButton()
	{
		using Game game = OpenAlbum();
		Album album = Object.FindObjectOfType<Album>();
		TSituation[] situations = TDramaManager.instance.GetCurrentSituations();
		// With situation 1 marked bought, situations 0, 1 and 2 are free, bought and unbought, so
		// each detail popup must show exactly the matching button.
		situations[1].is_purchased = "1";
		string[] buttons = { "FreeReadBtn", "ReadBtn", "BuyBtn" };
		for (int i = 0; i < 3; i++) {
			album.TappedDetailPopUP(situations[i]);
			string detail = game.Show("Canvas/Album/DetailPopup");
			// The slash before and the newline or slash after make a name match whole, never as
			// part of a longer object name.
			Assert.Equal(new[] { buttons[i] }, buttons.Where(button => detail.Contains("/" + button + "\n") || detail.Contains("/" + button + "/")));
		}
		Assert.Contains("BuyBtn/Text \"360円で購入\"", game.Show("Canvas/Album/DetailPopup"));

		game.Tap("Canvas/Album", "TappedScroll", "2");
		// Scrolling to index 2 puts the scroll position at 0.714.
		Assert.Contains("Canvas/Album/Scroll scroll=0.714", game.Show("Canvas/Album/Scroll"));

		// Buying from an album row leaves the album for the story list's buy popup.
		game.Tap(Rows + "5", "TappedBuy");
		game.Shows("Canvas/StoryList/BuyPopup", "StoryTitle \"帰り道\"");
		Assert.True(game.Until(() => game.Show("Canvas/Album") == string.Empty));

		StoryList list = Object.FindObjectOfType<StoryList>();
		// After opening a bought and then an unbought situation, only the second's buy button may
		// remain, with no read button left from the first.
		list.TappedDetailPopUP(situations[1]);
		list.TappedDetailPopUP(situations[2]);
		string listDetail = game.Show("Canvas/StoryList/DetailPopup");
		Assert.Contains("BuyBtn/Text \"360円で購入\"", listDetail);
		Assert.DoesNotContain("ReadBtn", listDetail);

		game.Tap("Canvas", "CloseStoryList");
		game.Tap("Canvas", "TappedAlbum");
		game.Shows(Rows + "1", "PlayBtn");
		game.Tap(Rows + "1", "Tapped");
		// Tapping a bought row closes the album and opens the prologue of situation 5.
		game.Shows("Canvas/ProlougePopUP", "backGroundImage sprite=bg_5_1");
		Assert.Equal(string.Empty, game.Show("Canvas/Album"));
		Assert.Equal("5", TDramaManager.instance.GetCurrentSituation().situation_id);
	}
}
