/*
 * Calls the game's API and asset-bundle components directly, outside any popup, and checks what
 * the server stores and which callbacks fire. The user test chains each TUserAPI call through a
 * local Post helper that waits for its answer. The asset-bundle test follows one download object
 * through cache hits, fresh downloads, unloads and a failing URL, and counts callback entries to
 * know when each batch is done. The last test builds no Game and checks the PlayerPrefs list of
 * paid items and the DataTable row rules.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Api;
using LitJson;
using UnityEngine;
using Xunit;

public class ApiTests
{
	[Fact]
	public void UserCallsPostTheirFieldsAndLoadTheReturnedUserAndATakeOverNeedsAUserBack()
	{
		using Game game = new Game();
		game.Start();
		// The API component needs a live object to run on, so it is attached to the Canvas.
		TUserAPI api = Commands.Find("Canvas").AddComponent<TUserAPI>();
		string uuid = Me.instance.getUuId();
		// Each call is answered before the next, so the server keeps the last of each field.
		bool Post(Action<TUserAPI.CallBackUserUpdate> call)
		{
			// Stays null until the callback runs, which lets Until tell "not answered yet" apart
			// from a false answer.
			bool? result = null;
			call(isSuccess => result = isSuccess);
			Assert.True(game.Until(() => result != null));
			return result.Value;
		}
		Assert.True(Post(done => api.UserRegist(uuid, done)));
		Assert.True(Post(done => api.UserGet(uuid, done)));
		Assert.True(Post(done => api.UserUpdate(uuid, string.Empty, "token-1", string.Empty, done)));
		Assert.True(Post(done => api.UserUpdatePasswd(uuid, "100001", "pass1234", done)));
		// This overload names the user by uuid and id; the two-argument call after it must
		// overwrite the same fields.
		Assert.True(Post(done => api.UserUpdateName(uuid, "100001", "山田", "花子", done)));
		Assert.Equal("山田", (string)game.Server.Users[uuid]["last_name"]);
		Assert.True(Post(done => api.UserUpdateName("佐藤", "太郎", done)));
		Assert.True(Post(done => api.UserUpdateBirthDay("4", "1", done)));
		Assert.True(Post(done => api.UserUpdateColor("blue", done)));
		Assert.True(Post(done => api.UserUpdateFood("sushi", done)));
		Assert.True(Post(done => api.BuyTicket("2", "100", done)));
		Assert.True(Post(done => api.ChangeCharaId("1", done)));
		JsonObject user = game.Server.Users[uuid];
		// Each field must hold the last value posted; for example, last_name holds the second name
		// sent, not the first.
		foreach (string[] field in new[] { new[] { "password", "pass1234" }, new[] { "last_name", "佐藤" }, new[] { "first_name", "太郎" }, new[] { "birth_m", "4" },
				new[] { "birth_d", "1" }, new[] { "color", "blue" }, new[] { "food", "sushi" }, new[] { "get_ticket", "2" }, new[] { "consume_coin", "100" }, new[] { "chara_id", "1" }, new[] { "device_token", "token-1" } }) {
			Assert.Equal(field[1], (string)user[field[0]]);
		}
		// The password update is kept locally as well as on the server.
		Assert.Equal("pass1234", Me.instance.getPasswd());

		// A take-over with a wrong password answers false, and one with the password set above
		// succeeds.
		Assert.False(Post(done => api.UsertTakeOver("new-device", "100001", "wrong123", "1", done)));
		Assert.True(Post(done => api.UsertTakeOver("new-device", "100001", "pass1234", "1", done)));
	}

	[Fact]
	public void AssetBundleDownloadGetsBundlesFromTheUrlsItBuildsAndKeepsOrUnloadsThemAsWritten()
	{
		using Game game = new Game();
		game.Start();
		AssetBundleDownload download = Commands.Find("Canvas").AddComponent<AssetBundleDownload>();
		List<string> calls = new List<string>();
		// A fresh name on each run keeps bundles from earlier runs out of the cache.
		string name = "panel_" + Guid.NewGuid().ToString("N");
		download.getAssetBundle(name, 1, (bool status, AssetBundle bundle) => calls.Add("assete " + status + " " + bundle.name));
		Assert.True(game.Until(() => calls.Count == 1));
		// The same name and version is answered from the cache before the call returns, so
		// calls[1] is checked without waiting.
		download.getAssetBundle(name, 1, (bool status, AssetBundle bundle) => calls.Add("cached " + status));
		Assert.Equal("cached True", calls[1]);
		// For a cached version, the WWW overload returns the bundle at once and never calls back;
		// for version 2 it returns null and downloads.
		Assert.NotNull(download.getAssetBundle(name, 1, (bool status, WWW www) => calls.Add("never")));
		Assert.Null(download.getAssetBundle(name, 2, (bool status, WWW www) => calls.Add("www " + status + " " + www.url)));
		Assert.True(game.Until(() => calls.Count == 3));
		Assert.Equal("assete True " + name, calls[0]);
		// The URL is built as RES_ASSETE_BUNDLE + "Android/" + name.
		Assert.Equal("www True " + AppConfig.RES_ASSETE_BUNDLE + "Android/" + name, calls[2]);

		string prefix = AppConfig.RES_ASSETE_BUNDLE + "Android/Panel";
		string other = AppConfig.RES_ASSETE_BUNDLE + "Android/other";
		// Given an object name, the URL gains ".android.unity3d", as the expected entry shows.
		Assert.Null(download.getAssetBundleWithObjectName(prefix, 1, "Panel", (bool status, WWW www, string objectName) => calls.Add("object " + objectName + " " + www.url)));
		download.GET(prefix, 1, new JsonData("json"), (bool status, WWW www, JsonData json) => calls.Add("json " + status + " " + json));
		download.GET(other, 3, (bool status, WWW www) => calls.Add("get " + status));
		JsonData list = JsonMapper.ToObject("[{\"asset_bundle_file_name\":\"" + prefix + "\",\"version\":\"1\"},{\"asset_bundle_file_name\":\"http://127.0.0.1:1/none\",\"version\":\"1\"}]");
		download.GETMultiple(list, wwws => calls.Add("multiple " + wwws.Count));
		// Seven entries in all: the first three plus object, json, get and multiple, which may
		// arrive in any order, hence Contains.
		Assert.True(game.Until(() => calls.Count == 7));
		Assert.Contains("object Panel " + prefix + ".android.unity3d", calls);
		Assert.Contains("json True json", calls);
		Assert.Contains("get True", calls);
		Assert.Contains("multiple 1", calls);

		// Once downloaded, the bundle is returned directly with no callback.
		AssetBundle panel = download.getAssetBundleWithObjectName(prefix, 1, "Panel", null);
		Assert.Equal("Panel", download.bundle2PanelSprite(panel).name);
		Assert.Equal("Panel", download.bundle2SpriteByName(panel, "Panel").name);
		Assert.Null(download.bundle2SpriteByName(panel, "Other"));
		// A repeated GET of the same URL and version yields the same bundle the object-name getter
		// returns.
		download.GET(other, 3, (bool status, WWW www) => calls.Add("again " + status + " " + (www.assetBundle == download.getAssetBundleWithObjectName(other, 3, null, null))));
		download.getAssetBundleWithObjectName("http://127.0.0.1:1/none", 1, "Panel", (bool status, WWW www, string objectName) => calls.Add("missing " + status));
		Assert.True(game.Until(() => calls.Count == 9));
		Assert.Contains("again True True", calls);
		Assert.Contains("missing False", calls);
		// Unloading drops the kept bundle, so the next request returns null and downloads again.
		download.UnloadAB(prefix, 1);
		Assert.Null(download.getAssetBundleWithObjectName(prefix, 1, "Panel", (bool status, WWW www, string objectName) => calls.Add("again")));
		Assert.True(game.Until(() => calls.Count == 10));
		// Two requests issued together for a version not yet fetched must both be answered, in the
		// order they were issued.
		download.getAssetBundle(name, 3, (bool status, AssetBundle bundle) => calls.Add("first " + status));
		download.getAssetBundle(name, 3, (bool status, AssetBundle bundle) => calls.Add("second " + status));
		Assert.True(game.Until(() => calls.Count == 12));
		Assert.Equal(new[] { "first True", "second True" }, calls.GetRange(10, 2));
	}

	[Fact]
	public void PaidItemsAreKeptOnceAndTableRowsAreKeyedByColumnWithTheValueCountChecked()
	{
		// Clears prefs here, since no Game is built in this test to do it.
		PlayerPrefs.DeleteAll();
		AppUtil.SetPaidItem("pack_0_1");
		// A duplicate id is not stored twice.
		AppUtil.SetPaidItem("pack_0_1");
		AppUtil.SetPaidItem("pack_0_2");
		Assert.Equal("[\"pack_0_1\",\"pack_0_2\"]", PlayerPrefs.GetString("KEY_PURCHASED_LIST"));
		Assert.True(AppUtil.ItemPaidCheck("pack_0_2"));
		Assert.False(AppUtil.ItemPaidCheck("pack_1_1"));

		DataTable table = new DataTable();
		table.Columns.AddRange(new[] { "id", "name" });
		table.AddRow(new object[] { 1, "ミサキ" });
		Assert.Equal("ミサキ", table[0]["name"]);
		// A column that does not exist reads as null rather than throwing.
		Assert.Null(table[0]["age"]);
		// A row with fewer values than columns throws and is not added.
		Assert.Throws<IndexOutOfRangeException>(() => table.AddRow(new object[] { 2 }));
		Assert.Single(table.Rows);
	}
}
