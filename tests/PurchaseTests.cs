/*
 * Drives buying and restoring through InAppStore.SetAnswers, which sets what the store replies,
 * and checks the alerts, the purchased flags and the popups that follow. OpenBuyPopup opens pack
 * 2's buy popup for drama 0, with the first visit already done. OpenAlbumDetail opens the album's
 * detail popup for a situation, so that the album's own buy path can be tried.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	const string Grid = "Canvas/StoryList/Scroll/StoryListGrid/";

	static void OpenBuyPopup(Game game)
	{
		game.Start();
		PlayerPrefs.SetInt("isFirst_0", 1);
		game.OpenStoryList("0");
		game.Tap(Grid + "1", "TappedThis");
		game.Shows("Canvas/StoryList/BuyPopup", "StoryTitle \"放課後\"");
	}

	static Album OpenAlbumDetail(Game game, int situation)
	{
		game.Tap("Canvas", "ViewAlbum");
		Album album = Object.FindObjectOfType<Album>();
		album.TappedDetailPopUP(TDramaManager.instance.GetCurrentSituations()[situation]);
		return album;
	}

	[Fact]
	public void BuyingWithTheUnpaidStoreShowsTheFailureAndBuysNothing()
	{
		using Game game = new Game();
		OpenBuyPopup(game);
		game.Tap("Canvas/StoryList", "TappedBuy");
		// With the store's default failing answer, both the buy popup and the loading view close.
		Assert.Equal("購入に失敗しました", game.Alert());
		Assert.Equal(string.Empty, game.Show("Canvas/StoryList/BuyPopup"));
		Assert.Equal(string.Empty, game.Show("Loading/LoadingView"));

		OpenAlbumDetail(game, 1).TappedBuy();
		Assert.Equal("購入に失敗しました", game.Alert());
		// The album path fails the same way and leaves situation 1 unbought.
		Assert.Equal("0", TDramaManager.instance.GetCurrentSituations()[1].is_purchased);
	}

	[Fact]
	public void BuyingWhenTheStorePaysPostsThePaymentMarksThePackAndShowsTheFinishPopup()
	{
		using Game game = new Game();
		OpenBuyPopup(game);
		// The first answer now makes the store pay.
		InAppStore.SetAnswers(true, false);
		game.Tap("Canvas/StoryList", "TappedBuy");
		game.Shows("Canvas/StoryList/BuyFinishPopup", "TicketCount \"応募券：1枚\"");
		Assert.Equal("1", TDramaManager.instance.GetCurrentSituations()[1].is_purchased);
		game.Shows(Grid + "1", "/PaidBtn");
		Assert.Equal(string.Empty, game.Show("Loading/LoadingView"));

		game.Server.Users.Values.Single()["is_present_banner"] = "0";
		// The purchase is still there after the restart, so it was kept on the server.
		game.Restart();
		game.Tap("Canvas/TopPopUP/CharaBanner0", "Tapped");
		Assert.Equal("1", TDramaManager.instance.GetCurrentSituations()[1].is_purchased);
		Album album = OpenAlbumDetail(game, 2);
		album.TappedBuy();
		game.Shows("PopupManager/Alert", "AlertTitle \"購入完了！\"");
		Assert.Equal("1", TDramaManager.instance.GetCurrentSituations()[2].is_purchased);
		Assert.Contains("ReadBtn", game.Show("Canvas/Album/DetailPopup"));
		// Two bought packs give two vouchers.
		Assert.Equal(2, TDramaManager.instance.sum_voucher);

		game.Tap("PopupManager", "TappedAlertButton");
		game.Tap("Canvas", "CloseAlbum");
		PlayerPrefs.SetInt("isFirst_1", 1);
		game.OpenStoryList("1");
		game.Tap(Grid + "1", "TappedThis");
		game.Tap("Canvas/StoryList", "TappedBuy");
		// Buying in drama 1 shows the campaign finish popup instead of the list's own.
		game.Shows("Canvas/CampaginFinishPopup", "Title \"購入ありがとうございました。\"");
	}

	[Fact]
	public void RestorePostsEachRestoredItemThenAsksForARestartOrShowsTheFailure()
	{
		using Game game = new Game();
		game.Start();
		// The store answers a restore with the one item pack_0_2.
		InAppStore.SetAnswers(false, false, "pack_0_2");
		game.Tap("Canvas", "restore");
		Assert.Equal("リストアを完了しました。再起動してください。", game.Alert());
		Assert.True(game.Until(() => Engine.LoadedLevel == "Splash"));
		Assert.True(game.Until(() => Engine.LoadedLevel == "Top"));
		game.Tap("Canvas/TopPopUP/CharaBanner0", "Tapped");
		// After the restart, only the third situation is marked bought.
		Assert.Equal(new[] { "0", "0", "1", "0" }, TDramaManager.instance.GetCurrentSituations().Select(s => s.is_purchased));

		// The second answer makes the restore fail, and with no restart Top stays loaded.
		InAppStore.SetAnswers(false, true);
		game.Tap("Canvas", "restore");
		Assert.Equal("リストアに失敗しました。", game.Alert());
		game.Wait(0.5f);
		Assert.Equal("Top", Engine.LoadedLevel);
	}
}
