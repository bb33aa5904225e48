// Stand-in for NGUI (the UI library), written from the game's callers: Localization, the chosen
// language among the known ones. The game's own TextManager holds the texts.
public static class Localization
{
	public static string language { get; set; } = "Korean";

	public static string[] knownLanguages { get; } = { "Korean", "English" };
}
