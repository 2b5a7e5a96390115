/// <summary>
/// What carries over from one run of the game to the next.
/// </summary>
public static class Universe
{
    /// <summary>
    /// The saved game to continue, or null when there is none.
    /// </summary>
    public static PlaygroundData ContinueData => PlaygroundData.LoadSavedData();
}
