/// <summary>
/// Posts a line to the ad demo's status line from any thread.
/// </summary>
public static class DebugHook
{
    static readonly object kilit = new object();

    public static void SafeLog(string str)
    {
        lock (kilit)
        {
            GoogleMobileAdsDemoGUI.OutputMessage = str;
        }
    }
}
