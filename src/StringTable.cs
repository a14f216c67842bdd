// The program's own strings are kept hidden from a reader: each one is read here as its key's own
// decimal text, so everything that compares or looks up a hidden string still matches.
internal static class StringTable
{
	public static string GetString(int key)
	{
		return key.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}
}
