using System.Text.RegularExpressions;

/// <summary>
/// Input checks: half-width characters only.
/// </summary>
public static class Validate
{
	public static bool IsNumeric (string value)
	{
		return Regex.IsMatch (value, "^[0-9]+$");
	}

	public static bool IsAlphabetNumeric (string value)
	{
		return Regex.IsMatch (value, "^[a-zA-Z0-9]+$");
	}
}
