// The game's texts in Korean.
public static class StringsKR
{
	public static void LoadLanguage() { Strings.Load("KR"); }
}
