/// <summary>
/// One drama from the drama endpoint, carrying its situations nested in the same reply.
/// </summary>
public class TDrama
{
	public string drama_id;
	public string title;
	public string visible;
	public TSituation[] situations;
}
