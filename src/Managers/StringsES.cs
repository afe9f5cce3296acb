// The game's texts in Spanish.
public static class StringsES
{
	public static void LoadLanguage() { Strings.Load("ES"); }
}
