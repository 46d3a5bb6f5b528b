/*
 * Tests that drive a Game harness through the settings popup and the BgmPlayer singleton. They
 * check that slider positions, the music and voice players' volumes and PlayerPrefs stay in step.
 * Each test builds its own Game in a using block, so the harness is disposed when the test ends.
 */
using UnityEngine;
using Xunit;

public class SettingTests
{
	[Fact]
	public void SettingSlidersShowTheSavedVolumesAndSaveNewOnes()
	{
		using Game game = new Game();
		game.Start();
		game.Tap("Canvas", "ViewSettingPopup");
		string sliders = game.Show("Canvas/SettingPopup");
		// The BGM slider starts at 0.11, the volume the music player reports in the second test,
		// and the voice slider at 0.86.
		Assert.Contains("BGMSlider slider=0.11", sliders);
		Assert.Contains("VOICESlider slider=0.86", sliders);

		game.Set("Canvas/SettingPopup/BGMSlider", "0.5");
		Assert.Contains("BgmPlayer audio=Top playing volume=0.5", game.Show("BgmPlayer"));
		// Moving the slider changes the playing music at once and stores the value under the bgm
		// key.
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("bgm"));
		game.Set("Canvas/SettingPopup/VOICESlider", "0.3");
		game.Tap("Canvas", "CloseSettingPopup");
		// The popup does not vanish on the tap itself, so Until polls until its dump is empty.
		Assert.True(game.Until(() => game.Show("Canvas/SettingPopup") == string.Empty));
		game.Tap("Canvas", "PlaySingle", "sample_00_02");
		// The 0.3 set on the voice slider earlier is applied when the next voice clip plays.
		game.Shows("Canvas/VoicePlayer", "audio=sample_00_02 playing volume=0.3");
	}

	[Fact]
	public void BgmFadesBetweenTheCharactersClipsMutesRestoresAndStopsAndEffectsPlayAtTheSavedVolume()
	{
		using Game game = new Game();
		game.Start();
		game.Tap("Canvas/TopPopUP/CharaBanner1", "Tapped");
		BgmPlayer bgm = BgmPlayer.instance;
		bgm.SetBGM("Story");
		Assert.Contains("audio=Top playing", game.Show("BgmPlayer"));
		game.Shows("BgmPlayer", "BgmPlayer audio=Story playing volume=0.11");
		// With CharaBanner1 tapped, Story picks the clip at index 1 of Storys.
		Assert.Same(bgm.Storys[1], bgm.GetComponent<AudioSource>().clip);
		// The same track again, its clip named after its file: it fades out and back in.
		bgm.Storys[1].name = "story_1";
		bgm.SetBGM("Story");
		game.Wait(1f);
		game.Shows("BgmPlayer", "audio=story_1 playing volume=0.11");

		bgm.stopBgm();
		// stopBgm keeps the clip playing at volume 0, and the trailing newline makes the match
		// reject 0.11.
		Assert.Contains("audio=story_1 playing volume=0\n", game.Show("BgmPlayer"));
		bgm.restartBgm();
		Assert.Contains("audio=story_1 playing volume=0.11", game.Show("BgmPlayer"));
		bgm.FadeOutBGM(1f);
		game.Wait(1.5f);
		// A one-second fade followed by a 1.5 second wait leaves the volume at exactly 0.
		Assert.Equal(0f, bgm.GetComponent<AudioSource>().volume);
		bgm.SetBGMNUll();
		Assert.Contains("BgmPlayer audio=none stopped", game.Show("BgmPlayer"));

		game.Tap("Canvas", "PlayOk");
		Assert.Contains("oneshot=Ok playing volume=0.25", game.Show("SoundEffectPlayer"));
		game.Tap("Canvas", "PlayCancel");
		Assert.Contains("oneshot=Cancel playing volume=0.25", game.Show("SoundEffectPlayer"));
	}
}
