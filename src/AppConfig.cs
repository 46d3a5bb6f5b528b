/*
 * Holds the game's server addresses as compile-time constants: the API base and one endpoint per
 * API script, image, voice and asset-bundle locations, a websocket endpoint and web-view pages.
 * AssetBundleDownload builds bundle addresses from RES_ASSETE_BUNDLE, and isDebug is the one value
 * that can change at run time.
 */
using UnityEngine;

/// <summary>
/// The Setting Class
/// </summary>
public class AppConfig : MonoBehaviour
{

	private const string DOMAIN = "game.example";
	
	
	/// <summary>
	/// Each address below spells out its host and version in full, so moving the server means
	/// editing every constant that contains them.
	/// </summary>
	public const string SV_URL = "https://game.example/";


	private const string API_VERSION = "1.0";

	/// <summary>
	/// The query asks for revision 4 of the Engine.IO protocol over a direct websocket transport.
	/// </summary>
	public const string NODEJS_SERVER = "ws://game.example:8124/socket.io/?EIO=4&transport=websocket";

	public const string API_URL       = "https://game.example/api/1.0/";

	public const string API_USER      = "https://game.example/api/1.0/t_user.php";

	public const string API_DRAMA     = "https://game.example/api/1.0/t_drama.php";

	public const string API_STORY     = "https://game.example/api/1.0/t_story.php";

	public const string API_PRODUCT   = "https://game.example/api/1.0/t_product.php";

	public const string API_PAYMENT   = "https://game.example/api/1.0/t_payment.php";

	public const string API_BANNER   = "https://game.example/api/1.0/t_banner.php";

	public const string API_REVERT   = "https://game.example/api/1.0/t_revert.php";

	public const string API_RES_THUM_URL  = "https://game.example/assets/img/";

	public const string API_RES_ASSETE_URL  = "https://game.example/assets/voice/";
	
	/// <summary>
	/// AssetBundleDownload.getAssetBundle appends "Android/" and the bundle name to this base, so a
	/// bundle named chara01 is fetched from this base followed by Android/chara01.
	/// </summary>
	public const string RES_ASSETE_BUNDLE = "https://game.example/assets/asstebundle/";




	public const string HTTP_PRESENT_PAGE        = "https://game.example/webview/present/";
	public const string HTTP_CONTACT_PAGE        = "https://game.example/webview/contact/";
	public const string HTTP_RECOMMEND_PAGE      = "https://game.example/webview/recommend/";
	public const string HTTP_RENRONEX_CAFE         = "https://cafe.example/";
	public const string HTTP_RENRONEX_CAFE_ANDROID = "https://cafe.example/android";

	public const string AndroidSenerId           = "";

	/// <summary>
	/// AppUtil.Log prints only while this is true; because it is static and not const, setting it
	/// to false at run time silences later log calls.
	/// </summary>
	public static bool isDebug = true;
}
