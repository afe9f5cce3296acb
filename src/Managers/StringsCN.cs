// The game's texts in Chinese.
public static class StringsCN
{
	public static void LoadLanguage() { Strings.Load("CN"); }
}
