/// <summary>
/// One voice line of a product, tied to a product and a situation by their ids.
/// </summary>
public class TProductVoice
{
	public string product_voice_id;
	public string product_id;
	public string situation_id;
	public string words;
	public string is_shake;
	public string assete_bundle;
	public string still_file;
}
