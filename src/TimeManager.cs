public static class TimeManager
{
    /// <summary>
    /// Seconds as m:ss, e.g. 75 gives 1:15.
    /// </summary>
    public static string RenderTime(int seconds)
    {
        return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }
}
