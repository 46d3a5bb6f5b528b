/*
 * Reads packs of drama 0 from end to end: the prologue, the story and the popups that close them.
 * Each step is a tappedScreen tap. FadesUntil watches the FadeInOut group to prove a fade to
 * opaque and back took place before the given text showed. It can also tap once while the fade
 * clears, to prove that such a tap is ignored. Next advances the story by one line and waits 0.2
 * seconds before any further tap.
 */
using UnityEngine;
using Xunit;

public class ReadingTests
{
	const string Prolouge = "Canvas/ProlougePopUP";
	const string Story = "Canvas/StoryPopUP";

	// Opens a pack of drama 0 from its list, with the character's first visit already done.
	static void OpenPack(Game game, int index)
	{
		PlayerPrefs.SetInt("isFirst_0", 1);
		game.OpenStoryList("0");
		game.Tap("Canvas/StoryList/Scroll/StoryListGrid/" + index, "TappedThis");
		// The prologue is ready once a background sprite is shown.
		game.Shows(Prolouge, "backGroundImage sprite=bg_");
		game.Wait(0.3f);
	}

	[Fact]
	public void PrologueTypesEachLineWithItsNameBackgroundSoundAndEffectsThenFadesIntoTheStory()
	{
		using Game game = new Game();
		game.Start();
		OpenPack(game, 0);
		Assert.Contains("BgmPlayer audio=Prolouge playing", game.Show("BgmPlayer"));
		game.Tap(Prolouge, "tappedScreen");
		game.Shows(Prolouge, "Story \"朝の教室。\"");
		game.Wait(0.2f);
		// The opening narration has no speaker, so no name plate shows.
		Assert.DoesNotContain("CharaNamePlate", game.Show(Prolouge));

		game.Tap(Prolouge, "tappedScreen");
		game.Tap(Prolouge, "tappedScreen");
		string named = game.Show(Prolouge);
		Assert.Contains("Story \"おはよう！\"", named);
		Assert.Contains("CharaNamePlate", named);
		Assert.Contains("CharaName \"ミサキ\"", named);
		// The line with a speaker also plays its sound effect and prints a vibration.
		Assert.Contains("ProlougePopUP audio=se_door playing volume=0.86", named);
		Assert.Contains("Vibrate", game.Output);

		game.Tap(Prolouge, "tappedScreen");
		game.Shows(Prolouge, "Story \"…\"");
		game.Wait(0.2f);
		game.Tap(Prolouge, "tappedScreen");
		// This tap falls in the "in" fade and is to be ignored.
		game.Tap(Prolouge, "tappedScreen");
		// The next line arrives after a fade with a new background, while the prologue BGM keeps
		// playing.
		Assert.True(FadesUntil(game, Prolouge, "Story \"放課後。\"", true));
		Assert.Contains("backGroundImage sprite=bg_1_2", game.Show(Prolouge));
		Assert.Contains("BgmPlayer audio=Prolouge playing", game.Show("BgmPlayer"));

		game.Wait(0.2f);
		game.Tap(Prolouge, "tappedScreen");
		// The last tap leaves the prologue for the story popup.
		Assert.True(game.Until(() => game.Show(Prolouge) == string.Empty));
		Assert.Contains("StoryPopUP", game.Show(Story));
	}

	[Fact]
	public void PrologueKeepsItsOwnBgmAfterAFadeToTheStoryClipAndSkipReloadsTop()
	{
		using Game game = new Game();
		game.Start();
		OpenPack(game, 0);
		game.Tap("Canvas", "CloseProlougePopUP");
		// Closing the prologue brings back the Top clip at volume 0.11.
		game.Shows("BgmPlayer", "audio=Top playing volume=0.11");
		game.Tap("Canvas", "TappedProlouge");
		game.Wait(2f);
		// Two seconds after reopening from the Canvas, the prologue is still shown with its own
		// BGM again.
		Assert.NotEqual(string.Empty, game.Show(Prolouge));
		Assert.Contains("BgmPlayer audio=Prolouge playing", game.Show("BgmPlayer"));

		TopSceneController top = Object.FindObjectOfType<TopSceneController>();
		game.Tap(Prolouge, "tappedTopScene");
		// Going to top reloads the scene: the old controller is destroyed and a new one is found.
		Assert.True(game.Until(() => top == null && Object.FindObjectOfType<TopSceneController>() != null));
		Assert.Equal("Top", Engine.LoadedLevel);
	}

	// Whether the screen faded to opaque and back before it showed the text; a tap while it clears
	// is to be ignored.
	static bool FadesUntil(Game game, string path, string text, bool tapWhileClearing = false)
	{
		CanvasGroup fade = Commands.Find(path + "/FadeInOut").GetComponent<CanvasGroup>();
		// Highest alpha seen so far; anything above 0.99 counts as having reached opaque.
		float opaque = 0;
		game.Until(() => {
			opaque = System.Math.Max(opaque, fade.alpha);
			// Taps once only, after opaque was reached and alpha has fallen below 0.9, that is,
			// while the fade clears.
			if (tapWhileClearing && opaque > 0.99f && fade.alpha < 0.9f) {
				tapWhileClearing = false;
				game.Tap(path, "tappedScreen");
			}
			// Stops only when the text is shown and the fade is fully clear.
			return game.Show(path).Contains(text) && fade.alpha <= 0;
		});
		return opaque > 0.99f && game.Show(path).Contains(text);
	}

	// Taps the story until its text area shows the words.
	static void Next(Game game, string words)
	{
		game.Tap(Story, "tappedScreen");
		game.Shows(Story, "StoryText \"" + words + "\"");
		game.Wait(0.2f);
	}

	[Fact]
	public void StoryPlaysEachVoiceWithItsStillAndWordsThenTheFreeFinishAndClosingUnloads()
	{
		using Game game = new Game();
		game.Start();
		OpenPack(game, 0);
		game.Tap("Canvas", "TappedStory");
		game.Shows(Story, "backGroundImage sprite=still_1_a");
		// The text area appears only after the first tap on the still.
		Assert.DoesNotContain("TextArea", game.Show(Story));
		game.Tap(Story, "tappedScreen");
		Assert.Contains("TextArea", game.Show(Story));

		Next(game, "おはよう");
		Assert.Contains("StoryPopUP audio=voice_1_1 playing volume=0.86", game.Show(Story));
		// Playing a voice records it in PlayerPrefs under its name.
		Assert.Equal(1, PlayerPrefs.GetInt("voice_1_1"));
		Next(game, "いい天気");
		Assert.Contains("audio=voice_1_2 playing", game.Show(Story));
		game.Tap(Story, "tappedScreen");
		// Taps during the fade are ignored.
		game.Tap(Story, "tappedScreen");
		game.Tap(Story, "tappedScreen");
		// The line after the fade brings the second still and voice_1_3.
		Assert.True(FadesUntil(game, Story, "StoryText \"またね\""));
		Assert.Contains("backGroundImage sprite=still_1_b", game.Show(Story));
		Assert.Contains("audio=voice_1_3", game.Show(Story));

		// The last tap ends a free pack on the free finish popup, not the paid one.
		game.Wait(1f);
		game.Tap(Story, "tappedScreen");
		game.Shows("Canvas/FreeFinishPopup", "無料ボイスパックはここまで");
		Assert.Equal(string.Empty, game.Show("Canvas/FinishPopup"));

		game.Tap("Canvas", "CloseStoryPopUP");
		Assert.True(game.Until(() => game.Show(Story) == string.Empty));
		Assert.Equal(string.Empty, game.Show("Canvas/FreeFinishPopup"));
		// Closing the story unloads every bundle of the pack and brings back the Top BGM.
		Assert.False(TDramaManager.instance.Assetes.ContainsKey("voice_1_1"));
		Assert.False(TDramaManager.instance.Assetes.ContainsKey("bg_1_1"));
		Assert.False(TDramaManager.instance.Assetes.ContainsKey("still_1_b"));
		Assert.False(TDramaManager.instance.Assetes.ContainsKey("se_door"));
		Assert.Contains("BgmPlayer audio=Top playing", game.Show("BgmPlayer"));
	}

	[Fact]
	public void StoryOfABoughtPackEndsWithTheFinishPopupThatLeadsBackToTheCharacter()
	{
		using Game game = new Game();
		game.Start();
		// Pack 2 must be bought so that tapping it opens the prologue, not the buy popup.
		TDramaManager.instance.UpDateIsPurchased("2");
		OpenPack(game, 1);
		Assert.Contains("backGroundImage sprite=bg_2_1", game.Show(Prolouge));
		game.Tap("Canvas", "TappedStory");
		game.Shows(Story, "backGroundImage sprite=still_2_a");
		game.Tap(Story, "tappedScreen");
		foreach (string words in new[] { "おはよう", "いい天気", "またね" }) {
			Next(game, words);
		}
		game.Wait(1f);
		game.Tap(Story, "tappedScreen");
		// A bought pack ends on the finish popup that names the next pack.
		game.Shows("Canvas/FinishPopup", "FinishTitle \"ボイスパック#2はここまで\"");
		string finish = game.Show("Canvas/FinishPopup");
		Assert.Contains("NextTitle \"ボイスパック#3へ\"", finish);
		Assert.Contains("NextButton", finish);

		game.Tap("Canvas/FinishPopup", "TappedCharaTop");
		Assert.True(game.Until(() => game.Show(Story) == string.Empty));
		// Going back to the character clears the selected situation.
		Assert.Equal(-1, TDramaManager.instance.selectIndex);
	}
}
