/// <summary>
/// One banner record from the banner endpoint, with separate link targets for Android and iOS.
/// </summary>
public class TBanner
{
	public string banner_id;
	public string image_url;
	public string url_android;
	public string url_ios;
	public string visible;
}
