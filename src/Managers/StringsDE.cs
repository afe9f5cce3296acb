// The game's texts in German.
public static class StringsDE
{
	public static void LoadLanguage() { Strings.Load("DE"); }
}
