using System;
using System.Globalization;
using UnityEngine;
using ZalraFen;

/// <summary>
/// The start: builds the game's scene, then plays it from typed pointer commands and prints what
/// the screen would show after each one.
/// </summary>
public static class Play
{
    private const int ScreenWidth = 1080;
    private const int ScreenHeight = 1920;

    public static void Main()
    {
        Host.SetScreen(ScreenWidth, ScreenHeight);
        var plg = GameScene.Build();
        EventDispatcher.Instance.AddListener("GAME_OVER", (evt, data) => Console.WriteLine("GAME_OVER"));
        EventDispatcher.Instance.AddListener("DATA_HIGHSCORE_NEW", (evt, data) =>
        {
            var scores = (int[])data;
            Console.WriteLine($"DATA_HIGHSCORE_NEW {scores[0]} -> {scores[1]}");
        });

        Console.WriteLine($"Screen: {ScreenWidth} x {ScreenHeight} pixels, x from the left, y from the bottom.");
        Console.WriteLine("Balls are shot from the top centre toward the pointer; aim below it, e.g. 'press 300 600' then 'release'.");
        Console.WriteLine("Commands: press X Y | release | wait [SECONDS] | pause | resume | quit");
        Host.Frame();
        Console.WriteLine(Status(plg));

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            Console.WriteLine(Run(plg, words) ? Status(plg) : "Unknown command: " + line);
        }
    }

    /// <summary>
    /// Carries out one command; false when it is not one.
    /// </summary>
    public static bool Run(Playground plg, string[] words)
    {
        switch (words[0])
        {
            case "press" when words.Length == 3:
                Host.SetPointer(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)), true);
                Host.Frame();
                return true;
            case "release":
                Host.SetPointer(Input.mousePosition, false);
                Host.Frame();
                return true;
            case "wait" when words.Length == 2:
                // Game time; while paused, none passes, so the frames of that many seconds run.
                float seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                float end = Time.time + seconds;
                for (int frame = 0; Time.timeScale > 0 ? Time.time < end : frame < seconds / Host.FrameTime; frame++)
                {
                    Host.Frame();
                }
                return true;
            case "wait":
                WaitForAim(plg);
                return true;
            case "pause":
                plg.PauseGame();
                return true;
            case "resume":
                plg.UnpauseGame();
                return true;
        }
        return false;
    }

    /// <summary>
    /// Runs frames until the balls are gathered and the round waits for aim, or the game is over;
    /// while paused it returns at once, and it gives up after ten minutes of frames.
    /// </summary>
    public static void WaitForAim(Playground plg)
    {
        for (int frame = 0; frame < 36000 && !plg.paused; frame++)
        {
            if (plg.state == Playground.State.Over || plg.state == Playground.State.Pulling && plg.FirstBall != null) return;
            Host.Frame();
        }
    }

    public static string Status(Playground plg)
    {
        var score = UnityEngine.Object.FindObjectOfType<GameUI>().scoreLabel.text;
        return $"state {plg.state}, turn {plg.turn}, score {score}, balls {plg.balls.Count}, items {plg.items.Count}, best {GameData.HighestScore}";
    }
}
