// Stand-in for the clipboard plug-in: keeps the text as the phone's clipboard would.
public static class UniClipboard
{
	static string clipboard = string.Empty;

	public static void SetText(string text)
	{
		clipboard = text;
	}

	public static string GetText()
	{
		return clipboard;
	}
}
