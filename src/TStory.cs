/// <summary>
/// One line of a situation's story, with its background, effect and sound names as strings.
/// </summary>
public class TStory
{
	public string story_id;
	public string situation_id;
	public string name;
	public string words;
	public string priority;
	public string visible;
	public string background;
	public string effect;
	public string se;
};
