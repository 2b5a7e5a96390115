/*
 * Holds the numbers a round plays by: room grid, ball speeds, item chances and timing, difficulty
 * growth and speed-up, all as serialized fields with working defaults. Only GetPolySpawnCount has
 * logic.
 */
using UnityEngine;
using ZalraFen;

/// <summary>
/// The settings of a round; the defaults make a playable game.
/// </summary>
public class GameConfig : ScriptableObject
{
    [Header("Room")]
    public int roomCols = 7;
    public float roomHorizontalPadding = 0.1f;
    public float roomGridSpacing = 0.15f;

    [Header("Balls")]
    public float ballShootPower = 15;
    public float ballSpawnPower = 8;

    [Header("Items")]
    public RangeInteger polySpawnCount = new RangeInteger(3, 5);
    public float polyRandomShifting = 0.5f;
    public float bombChance = 0.05f;
    public float starChance = 0.05f;
    public float powerupChance = 0.2f;
    [Tooltip("On every powerupEachTurn-th turn the first item of the row is a power-up, and only then")]
    public bool powerupByTurn = true;
    public int powerupEachTurn = 3;
    public float moveUpEachTimeMax = 0.05f;
    public float moveUpTotalTime = 0.5f;

    [Header("Difficulty")]
    public Vector2Int startHitPoints = new Vector2Int(1, 4);
    public Vector2Int incrementHitPoints = new Vector2Int(5, 10);
    public bool increaseDifficultyByTurns = true;
    public int increaseDifficultyInterval = 1;

    [Header("Speed-up")]
    public float autoSpeedupWait = 3;
    public float speedUpTimeScale = 3;

    /// <summary>
    /// Draws a fresh count from polySpawnCount on each call, so two calls in one turn can differ.
    /// </summary>
    public int GetPolySpawnCount()
    {
        return polySpawnCount.Rnd;
    }
}
