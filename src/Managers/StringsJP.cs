// The game's texts in Japanese.
public static class StringsJP
{
	public static void LoadLanguage() { Strings.Load("JP"); }
}
