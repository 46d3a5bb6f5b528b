// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that answers the endpoints
// under /api/1.0/ from the data file beside it (data.json), with users and purchases kept in
// memory, and answers a blank placeholder body under /assets/.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

public class GameServer
{
	static readonly string[] UserFields = { "user_id", "uuid", "device_token", "device_name", "passwd", "entry_date", "last_access", "is_push", "is_ios", "password", "result", "is_present_banner" };

	readonly HttpListener listener = new HttpListener();
	readonly JsonObject data;
	readonly object gate = new object();
	int nextUserId = 100001;

	/// <summary>Users by uuid, with every field that was posted for them.</summary>
	public readonly Dictionary<string, JsonObject> Users = new Dictionary<string, JsonObject>();
	readonly Dictionary<string, HashSet<string>> bought = new Dictionary<string, HashSet<string>>();
	readonly Dictionary<string, int> vouchers = new Dictionary<string, int>();

	public GameServer(int port, string dataFile)
	{
		data = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		listener.BeginGetContext(OnContext, null);
	}

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8124;
		new GameServer(port, Path.Combine(AppContext.BaseDirectory, "data.json"));
		Console.WriteLine("game server stand-in on http://127.0.0.1:" + port);
		System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
	}

	public void Stop()
	{
		listener.Close();
	}

	void OnContext(IAsyncResult result)
	{
		HttpListenerContext context;
		try {
			context = listener.EndGetContext(result);
			listener.BeginGetContext(OnContext, null);
		} catch (Exception) {
			return;
		}
		string body = string.Empty;
		int status = 200;
		try {
			string path = context.Request.Url.AbsolutePath;
			if (!path.StartsWith("/assets/")) {
				NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
				string endpoint = Path.GetFileNameWithoutExtension(path);
				lock (gate) {
					body = path.StartsWith("/api/1.0/") ? Answer(endpoint, form) : null;
				}
				if (body == null) {
					status = 404;
					body = string.Empty;
				}
			}
		} catch (Exception e) {
			status = 500;
			body = e.Message;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentType = "application/json; charset=utf-8";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	static string Field(NameValueCollection form, string key)
	{
		string[] values = form.GetValues(key);
		return values == null ? string.Empty : values.Last();
	}

	string Answer(string endpoint, NameValueCollection form)
	{
		string uuid = Field(form, "uuid");
		switch (endpoint) {
		case "t_user":
			if (Field(form, "takeover") != string.Empty) {
				JsonObject owner = FindUser(Field(form, "user_id"), Field(form, "password"));
				return new JsonArray(owner == null ? new JsonNode[0] : new JsonNode[] { UserJson(owner) }).ToJsonString();
			}
			JsonObject user = User(uuid);
			foreach (string key in form.AllKeys) {
				if (key != "uuid" && key != "user_id") {
					user[key] = Field(form, key);
				}
			}
			return new JsonArray(UserJson(user)).ToJsonString();
		case "t_revert":
			JsonObject found = FindUser(Field(form, "user_id"), Field(form, "password"));
			JsonObject answer = found == null ? new JsonObject() : UserJson(found);
			answer["result"] = found == null ? "0" : "1";
			return new JsonArray(answer).ToJsonString();
		case "t_drama":
			JsonArray dramas = data["dramas"].DeepClone().AsArray();
			foreach (JsonNode situation in dramas.SelectMany(d => d["situations"].AsArray())) {
				situation["is_purchased"] = Bought(uuid).Contains((string)situation["situation_id"]) ? "1" : "0";
			}
			return dramas.ToJsonString();
		case "t_story":
			return (data["storys"][Field(form, "situation_id")] ?? new JsonArray()).ToJsonString();
		case "t_product":
			return data["products"].ToJsonString();
		case "t_banner":
			return data["banners"].ToJsonString();
		case "t_payment":
			string productId = Field(form, "product_id");
			foreach (JsonNode situation in data["dramas"].AsArray().SelectMany(d => d["situations"].AsArray())) {
				if ((string)situation["product_id"] == productId) {
					Bought(uuid).Add((string)situation["situation_id"]);
				}
			}
			vouchers[uuid] = vouchers.GetValueOrDefault(uuid) + 1;
			JsonObject status = new JsonObject { ["propaty_code"] = "1", ["product_identity"] = Field(form, "product_identity") };
			return new JsonObject {
				["t_user"] = new JsonArray(UserJson(User(uuid))),
				["payment_status"] = new JsonArray(status),
				["sum_voucher"] = vouchers[uuid]
			}.ToJsonString();
		}
		return null;
	}

	HashSet<string> Bought(string uuid)
	{
		if (!bought.ContainsKey(uuid)) {
			bought[uuid] = new HashSet<string>();
		}
		return bought[uuid];
	}

	// Registers the user of a new uuid.
	JsonObject User(string uuid)
	{
		if (!Users.ContainsKey(uuid)) {
			Users[uuid] = new JsonObject {
				["user_id"] = (nextUserId++).ToString(),
				["uuid"] = uuid,
				["password"] = string.Empty,
				["entry_date"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"),
				["is_present_banner"] = (string)data["is_present_banner"]
			};
		}
		Users[uuid]["last_access"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
		return Users[uuid];
	}

	JsonObject FindUser(string userId, string password)
	{
		return Users.Values.FirstOrDefault(u => (string)u["user_id"] == userId && password != string.Empty && (string)u["password"] == password);
	}

	// The user as the scripts' TUser has it: string fields only.
	static JsonObject UserJson(JsonObject user)
	{
		JsonObject json = new JsonObject();
		foreach (string key in UserFields) {
			json[key] = user[key] == null ? string.Empty : (string)user[key];
		}
		return json;
	}
}
