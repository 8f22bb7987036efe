/// <summary>
/// The nickname sent with level results; it defaults to "Player".
/// </summary>
public static class Prefs
{
    public static string ServerNick = "Player";
}
