/// <summary>
/// User record returned by the user, revert and payment endpoints, and copied into Me.
/// </summary>
public class TUser
{
	public string user_id;
	public string uuid;
	public string device_token;
	public string device_name;
	public string passwd;
	public string entry_date;
	public string last_access;
	public string is_push;
	public string is_ios;
	public string password;
	public string result;
	public string is_present_banner;
}
