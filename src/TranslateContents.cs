/*
 * Russian strings keyed by translation key, such as the "play" key used by the menu button.
 */
using System.Collections.Generic;

public static class TranslateContents
{
    public static Dictionary<string, string> Russian = new Dictionary<string, string>
    {
        { "play", "Играть" },
        { "servers", "Серверы" },
        { "online", "В сети" },
    };
}
