// The game's texts in Portuguese.
public static class StringsPT
{
	public static void LoadLanguage() { Strings.Load("PT"); }
}
