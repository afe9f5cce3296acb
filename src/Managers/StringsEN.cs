// The game's texts in English.
public static class StringsEN
{
	public static void LoadLanguage() { Strings.Load("EN"); }
}
