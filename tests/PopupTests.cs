/*
 * Checks the top screen's popups and links. The first test taps each link and then finds each
 * opened URL, carrying the device uuid, in the printed output; it then reaches the special story
 * pack and its copy button. The second test opens and closes each popup in a table, checking that
 * it fades in from below full alpha and is gone after closing. The third test shows the completion
 * popup follows a finish popup only once every paid pack is bought.
 */
using UnityEngine;
using Xunit;

public class PopupTests
{
	[Fact]
	public void LinksOpenTheirPagesWithTheUuidAndTheCafePasswordIsCopied()
	{
		using Game game = new Game();
		game.Start();
		string uuid = Me.instance.getUuId();
		game.Tap("Canvas", "TappedPresent");
		game.Tap("Canvas", "TappedContact");
		game.Tap("Canvas", "TappedRecommend");
		game.Tap("Canvas/TopPopUP/RenronexBanner", "Tapped");
		game.Tap("Canvas", "TappedStart");
		// The drama list grid must be built before its third entry can be tapped.
		game.Shows("Canvas/DramaListPopUP/Grid", "campaign");
		game.Tap("Canvas/DramaListPopUP/Grid/2", "TappedThis");
		// Each URL is printed as "OpenURL " plus the address, so the order of the taps above does
		// not matter.
		Assert.Contains("OpenURL https://app.example/webview/present/?uuid=" + uuid, game.Output);
		Assert.Contains("OpenURL https://app.example/webview/contact/?uuid=" + uuid, game.Output);
		Assert.Contains("OpenURL https://app.example/webview/recommend/?uuid=" + uuid, game.Output);
		Assert.Contains("OpenURL https://link.example/banner", game.Output);
		Assert.Contains("OpenURL https://app.example/campaign/?" + uuid, game.Output);

		game.Tap("Canvas", "TappedTop");
		PlayerPrefs.SetInt("isFirst_1", 1);
		game.OpenStoryList("1");
		// A locked special story row opens its popup; a plain tap on it then shows the cafe
		// password.
		game.Tap("Canvas/StoryList/Scroll/SpecialStoryListGrid/1", "TappedNoCLear");
		game.Shows("Canvas/SpecialStoryPackPopup", "StoryTitile \"『アフターストーリー #1』\"");
		game.Tap("Canvas/StoryList/Scroll/SpecialStoryListGrid/1", "Tapped");
		Assert.Contains("PWText \"cafe1pass\"", game.Show("Canvas/RenronexPopup"));
		game.Tap("Canvas/RenronexPopup", "Tapped");
		Assert.Contains("OpenURL https://cafe.example/chara1", game.Output);
		game.Tap("Canvas/RenronexPopup", "TappedCopy");
		// Copy puts the password on the clipboard and confirms with an alert.
		Assert.Equal("cafe1pass", UniClipboard.GetText());
		Assert.Equal("コピーしました", game.Alert());
	}

	[Fact]
	public void EachPopupOpensAndClosesWithTheFade()
	{
		using Game game = new Game();
		game.Start();
		string[][] pairs = {
			new[] { "Canvas", "ViewCampaginFinishPopup", "CloseCampaginFinishPopup", "Canvas/CampaginFinishPopup" },
			new[] { "Canvas", "ViewRenronexPopup", "CloseRenronexPopup", "Canvas/RenronexPopup" },
			new[] { "Canvas", "ViewSpecialStoryPackPopup", "CloseSpecialStoryPackPopup", "Canvas/SpecialStoryPackPopup" },
			new[] { "Canvas", "ViewSpecialVoicePackPopup", "CloseSpecialVoicePackPopup", "Canvas/SpecialVoicePackPopup" },
			new[] { "Canvas", "ViewRestoreSelectPopup", "CloseRestoreSelectPopup", "Canvas/RestoreSelectPopup" },
			new[] { "Canvas", "ViewRestorePopup", "CloseRestorePopup", "Canvas/RestorePopup" },
			new[] { "Canvas", "ViewRestoreInputPopup", "CloseRestoreInputPopup", "Canvas/RestoreInputPopup" },
			new[] { "Canvas", "ViewFinishPopup", "CloseFinishPopup", "Canvas/FinishPopup" },
			new[] { "Canvas", "ViewFreeFinishPopup", "CloseFreeFinishPopup", "Canvas/FreeFinishPopup" },
			new[] { "Canvas", "ViewFreeFinishPopup", "CloseFreeFinishPopup2StoryList", "Canvas/FreeFinishPopup" },
		};
		game.Tap("Canvas/TopPopUP/CharaBanner0", "Tapped");
		// A situation must be current for the pack and finish popups to have data.
		TDramaManager.instance.SetCurrentSituation(TDramaManager.instance.GetCurrentSituations()[1]);
		foreach (string[] pair in pairs) {
			game.Tap(pair[0], pair[1], "特典");
			CanvasGroup fade = Commands.Find(pair[3]).GetComponent<CanvasGroup>();
			// Just after opening, alpha is below 1, so the popup is fading in.
			Assert.True(fade.alpha < 1, pair[1]);
			Assert.True(game.Until(() => fade.alpha == 1), pair[1]);
			game.Tap(pair[0], pair[2]);
			// Right after the close tap the popup is still shown, so it fades out instead of
			// vanishing.
			Assert.NotEqual(string.Empty, game.Show(pair[3]));
			Assert.True(game.Until(() => game.Show(pair[3]) == string.Empty), pair[2]);
		}
		// These popups are made active by hand; Substring(5) strips "Close" to get the popup's
		// name.
		foreach (string close in new[] { "CloseRestoreFinishPopup", "CloseCampaginFinishPopup" }) {
			Commands.Find("Canvas/" + close.Substring(5)).SetActive(true);
			game.Tap("Canvas", close);
			Assert.True(game.Until(() => game.Show("Canvas/" + close.Substring(5)) == string.Empty), close);
		}
		// With isRestore set, the campaign finish popup shows the restore-complete title.
		TDramaManager.instance.isRestore = true;
		game.Tap("Canvas", "ViewCampaginFinishPopup");
		Assert.Contains("Title \"データ復元完了しました。\"", game.Show("Canvas/CampaginFinishPopup"));
	}

	[Fact]
	public void CompletionPopupFollowsTheFinishPopupsOnlyOnceEveryPaidPackIsBought()
	{
		using Game game = new Game();
		game.Start();
		PlayerPrefs.SetInt("isFirst_0", 1);
		game.OpenStoryList("0");
		string[] finishPopups = { "Canvas/StoryList/BuyFinishPopup", "Canvas/CampaginFinishPopup" };
		foreach (string path in finishPopups) {
			Commands.Find(path).SetActive(true);
			// Each close method is named "Close" plus the popup's object name.
			game.Tap("Canvas/StoryList", "Close" + Commands.Find(path).name);
			Assert.True(game.Until(() => game.Show(path) == string.Empty));
			game.Wait(0.3f);
			// While paid packs remain unbought, closing a finish popup never brings the completion
			// popup.
			Assert.Equal(string.Empty, game.Show("Canvas/StoryList/ComplatePopup"));
		}
		TDramaManager.instance.UpDateIsPurchased("2");
		TDramaManager.instance.UpDateIsPurchased("3");
		foreach (string path in finishPopups) {
			Commands.Find(path).SetActive(true);
			game.Tap("Canvas/StoryList", "Close" + Commands.Find(path).name);
			game.Shows("Canvas/StoryList/ComplatePopup", "全ボイスパック購入ありがとうございます");
			game.Tap("Canvas/StoryList", "CloseComplatePopup");
			Assert.True(game.Until(() => game.Show("Canvas/StoryList/ComplatePopup") == string.Empty));
		}
	}
}
