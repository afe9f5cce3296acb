// The game's texts in Russian.
public static class StringsRU
{
	public static void LoadLanguage() { Strings.Load("RU"); }
}
