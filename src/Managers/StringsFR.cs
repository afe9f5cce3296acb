// The game's texts in French.
public static class StringsFR
{
	public static void LoadLanguage() { Strings.Load("FR"); }
}
