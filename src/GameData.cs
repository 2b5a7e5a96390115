using UnityEngine;

/// <summary>
/// The player's records, kept in PlayerPrefs from one run to the next.
/// </summary>
public static class GameData
{
    public static int HighestScore
    {
        get => PlayerPrefs.GetInt("highest-score");
        set => PlayerPrefs.SetInt("highest-score", value);
    }
}
