/*
 * Drives the account popups through Game's tap, set and alert helpers, then checks the messages
 * shown and what both the in-process server and Me keep. The password test refuses each bad input
 * in turn and then saves a valid one. The take-over test first registers a second user over HTTP,
 * so that there is a real id and password to adopt. Refused inputs come before the valid one
 * because a successful save or take-over changes the account under test.
 */
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class AccountTests
{
	/// <summary>
	/// Both popup paths are prefixes, and the popups' input fields are reached by appending child
	/// names to them.
	/// </summary>
	const string Save = "Canvas/RestorePopup";
	const string Input = "Canvas/RestoreInputPopup";

	[Fact]
	public void PasswordIsCheckedThenSavedOnTheServer()
	{
		using Game game = new Game();
		game.Start();
		game.Tap("Canvas", "ViewRestorePopup");
		Assert.Contains("UserId \"100001\"", game.Show(Save));
		// Each row pairs an input with the exact alert it must raise: an empty field, a hyphen, 7
		// characters and 13 characters, so only 8 to 12 alphanumerics pass.
		string[][] refused = {
			new[] { "", "未入力の項目があります。" },
			new[] { "abcd-1234", "パスワードは\n半角英数字で入力してください。" },
			new[] { "abc1234", "パスワードは半角英数字、8文字以上12文字以内でお願いします。" },
			new[] { "abcd12345678x", "パスワードは半角英数字、8文字以上12文字以内でお願いします。" },
		};
		foreach (string[] each in refused) {
			game.Set(Save + "/RestoreUserPasswd", each[0]);
			game.Tap(Save, "TappedSave");
			Assert.Equal(each[1], game.Alert());
		}
		game.Set(Save + "/RestoreUserPasswd", "abcd1234");
		game.Tap(Save, "TappedSave");
		Assert.Equal("パスワードの設定が完了しました。", game.Alert());
		// The password must reach both the server record kept under this device's uuid and Me's
		// local copy.
		Assert.Equal("abcd1234", (string)game.Server.Users[Me.instance.getUuId()]["password"]);
		Assert.Equal("abcd1234", Me.instance.getPasswd());
	}

	[Fact]
	public void TakeOverChecksTheInputThenAdoptsTheAccountOfThatIdAndPassword()
	{
		using Game game = new Game();
		game.Start();
		using (HttpClient client = new HttpClient()) {
			// Registers a second uuid straight through the API; the test later expects it to have
			// id 100002.
			FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { ["uuid"] = "other-device", ["password"] = "secret12" });
			client.PostAsync(System.Environment.GetEnvironmentVariable("GAME_SERVER") + "/api/1.0/t_user.php", form).Wait();
		}
		game.Tap("Canvas", "ViewRestoreInputPopup");
		// Only the last row is well formed, and it is refused because the password differs from
		// the registered one.
		string[][] refused = {
			new[] { "", "secret12", "未入力の項目があります。" },
			new[] { "10000a", "secret12", "ユーザーIDは\n半角数字で入力してください。" },
			new[] { "100002", "secret_12", "パスワードは\n半角英数字で入力してください。" },
			new[] { "100002", "secret13", "ユーザーが存在しません\n引き継ぎコード、パスワードをもう一度\nご確認ください" },
		};
		foreach (string[] each in refused) {
			game.Set(Input + "/UserIdInput", each[0]);
			game.Set(Input + "/PasswdInput", each[1]);
			game.Tap(Input, "TappedRestore");
			Assert.Equal(each[2], game.Alert());
		}
		// The id field still holds 100002 from the last refused row, so only the password is set
		// again.
		game.Set(Input + "/PasswdInput", "secret12");
		game.Tap(Input, "TappedRestore");
		game.Shows(Input + "/RestoreInputCheckPopup", "Passwd \"secret12\"");
		Assert.Contains("UserId \"100002\"", game.Show(Input + "/RestoreInputCheckPopup"));

		game.Tap(Input + "/RestoreInputCheckPopup", "TappedRevert");
		// Adopting the account replaces this device's uuid, then the game passes through Splash
		// back to Top.
		Assert.Equal("other-device", Me.instance.getUuId());
		Assert.Equal("データ引き継ぎが完了しました。\nタイトル画面に戻ります。", game.Alert());
		Assert.True(game.Until(() => Engine.LoadedLevel == "Splash"));
		Assert.True(game.Until(() => Engine.LoadedLevel == "Top"));
		Assert.Equal("100002", Me.instance.getUserId());
	}
}
