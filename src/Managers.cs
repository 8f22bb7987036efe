/// <summary>
/// A static slot for the TranslateManager; it is null until something assigns it.
/// </summary>
public static class Managers
{
    public static TranslateManager TranslateManager;
}
