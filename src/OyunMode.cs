/// <summary>
/// The game modes; Surf is GameState's default and the main menu panels' mode.
/// </summary>
public enum OyunMode
{
    Surf,
    Showcase
}
