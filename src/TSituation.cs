/// <summary>
/// One situation of a drama, nested inside TDrama and carrying its voice lines.
/// </summary>
public class TSituation
{
	public string situation_id;
	public string drama_id;

	public string title;//ドラマタイトル
	public string title_text;//カレンダーで使われるテキスト
	public string mini_description;//サブタイ
	public string description;//概要

	public string is_charge_item;
	public string product_id;
	public string with_story;
	public string visible;
	public string is_purchased;
	/// <summary>
	/// Unlike the string flags, this one is a bool.
	/// </summary>
	public bool isOpen;
	public TProductVoice[] voices;
}
