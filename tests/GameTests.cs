using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZalraFen;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// These tests share the Host scene, Time.timeScale, the persistent data folder and the Random
/// seed, so the assembly runs them one at a time.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The scene that play builds, with no save and no best score, after its first frame; the
    /// config can be changed before that frame.
    /// </summary>
    static Playground Start(Action<GameConfig> configure = null, bool keepSave = false)
    {
        Host.Clear();
        // Deleting the folder drops both the saved game and the best score; keepSave lets a second
        // Start read what the first one wrote.
        if (!keepSave && Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        // A fixed seed makes spawns repeat from run to run, which the comparisons across two
        // starts and the spawn-distribution tests rely on.
        Random.InitState(7);
        // Portrait 1080x1920: an orthographic size of 5 / (1080 / 1920) = 8.889 gives a view 10
        // units wide.
        Host.SetScreen(1080, 1920);
        var plg = GameScene.Build();
        // Runs before the first frame, so settings read while the room is first filled take
        // effect.
        configure?.Invoke(plg.config);
        Host.Frame();
        return plg;
    }

    static void Run(Playground plg, string command) => Play.Run(plg, command.Split(' '));

    static void FramesUntil(Func<bool> done)
    {
        // Capped at 6000 frames so a condition that never comes true fails the assert instead of
        // hanging.
        for (int i = 0; i < 6000 && !done(); i++) Host.Frame();
        Assert.True(done());
    }

    static List<string> Listen(string evt)
    {
        var heard = new List<string>();
        EventDispatcher.Instance.AddListener(evt, (e, data) => heard.Add(e));
        return heard;
    }

    static void ShootDownAndReturn(Playground plg)
    {
        Play.WaitForAim(plg);
        Run(plg, "press 540 100");
        Run(plg, "release");
        Play.WaitForAim(plg);
    }

    [Fact]
    public void NewGameLaysOutTheRoomAndWaitsForAim()
    {
        var plg = Start();
        Assert.Equal(5 / (1080f / 1920), plg.cam.orthographicSize, 3);
        // The half view is 5 units wide, so this edge lies 0.05 beyond it.
        Assert.Equal(-5.05f, plg.playgroundRect.xMin, 3);
        Assert.Equal(new Vector2(plg.playgroundRect.xMin, plg.playgroundRect.yMin), plg.edgeController.outsideEdge.edge.points[1]);
        var label = Object.FindObjectOfType<GameUI>().scoreLabel;
        Assert.Equal(plg.roomRect.center.x, label.transform.position.x, 3);
        Assert.Single(plg.balls);

        Play.WaitForAim(plg);
        Run(plg, "wait 1.5");
        Assert.Equal(Playground.State.Pulling, plg.state);
        Assert.Equal(new[] { 0, 1, 2 }, plg.items.Select(i => i.Level).Distinct().OrderBy(l => l));
        Assert.Equal(plg.idleBallStart, (Vector2)plg.FirstBall.transform.position);
    }

    [Fact]
    public void PressInTheShootableAreaAimsAndReleaseShoots()
    {
        var plg = Start();
        var shots = Listen("BALL_SHOT");
        Play.WaitForAim(plg);
        // Turns a world y into a screen pixel, with the view centred on y 0: size 8.889 spreads
        // 17.78 units over 1920 px. The line sits half a poly space below the room top; pressing 2
        // px above it must not aim.
        float topPixel = 1920 * (0.5f + (plg.roomRect.yMax - plg.polySpaceSize.y * 0.5f) / (2 * plg.cam.orthographicSize));
        Run(plg, $"press 540 {topPixel + 2}");
        Run(plg, "release");
        Assert.Equal(Playground.State.Pulling, plg.state);
        Assert.Empty(shots);

        Run(plg, $"press 540 {topPixel - 2}");
        Assert.Equal(1, plg.guideController.line.startColor.a);
        Run(plg, "release");
        // The state is checked only after this short wait.
        Run(plg, "wait 0.1");
        Assert.Equal(Playground.State.Shooting, plg.state);
        Assert.Single(shots);
        Assert.Equal(0, plg.guideController.line.startColor.a);
        var ball = plg.balls[0];
        Assert.Equal(Ball.State.Shoot, ball.state);
        Assert.Equal(plg.config.ballShootPower, ball.rb.velocity.magnitude, 2);
        Assert.True(ball.rb.velocity.y < 0);
    }

    [Fact]
    public void ShotBallHitsPolysAndTakesPowerUps()
    {
        var plg = Start();
        Play.WaitForAim(plg);
        // Placed on the path of a straight-down shot from the centre. With HP 2, the first hit
        // scores 1 and the second kills it.
        var poly = plg.SpawnPoly(new Vector2(0, -1));
        poly.MaxHP = poly.HP = 2;
        plg.SpawnPowerup(new Vector2(0, 2));
        Run(plg, "press 540 100");
        Run(plg, "release");

        FramesUntil(() => plg.score == 1);
        Assert.Equal(1, poly.HP);
        Assert.Equal("1", Object.FindObjectOfType<GameUI>().scoreLabel.text);
        Assert.Equal(2, plg.balls.Count);
        // Compares against Unity's overloaded null, which is true once the object is destroyed.
        FramesUntil(() => poly == null);
        Assert.Equal(1, plg.deadPolys);
        Assert.DoesNotContain(poly, plg.items);
    }

    [Fact]
    public void ShotBallComesBackUpTheSideToTheCentre()
    {
        var plg = Start();
        Play.WaitForAim(plg);
        Run(plg, "press 540 100");
        Run(plg, "release");
        var ball = plg.balls[0];
        FramesUntil(() => ball.state == Ball.State.Suck);
        Assert.True(ball.transform.position.y < plg.roomRect.yMin);
        FramesUntil(() => ball.state == Ball.State.Idle);
        Assert.Equal(plg.playgroundRect.yMax, ball.transform.position.y, 2);
        FramesUntil(() => plg.firstBallReady);
        Assert.True(((Vector2)ball.transform.position - (Vector2)plg.edgeController.centre.transform.position).magnitude < plg.BallSize * 1.5f);
    }

    [Fact]
    public void NextTurnStepsItemsUpOneAfterAnotherAndSaves()
    {
        var plg = Start();
        Play.WaitForAim(plg);
        var hitPoints = plg.polyHitPoint;
        Run(plg, "press 540 100");
        Run(plg, "release");
        FramesUntil(() => plg.state == Playground.State.Gathering);

        // Items step up in this order, lowest level first and then left to right. After 0.52 s the
        // first has moved up and the last has not.
        var order = plg.items.OrderBy(i => i.Level).ThenBy(i => i.transform.position.x).ToList();
        var levels = order.Select(i => i.Level).ToList();
        Run(plg, "wait 0.52");
        Assert.Equal(levels[0] + 1, order[0].Level);
        Assert.Equal(levels.Last(), order.Last().Level);

        Play.WaitForAim(plg);
        Assert.Equal(1, plg.turn);
        Assert.Equal(levels.Select(l => l + 1), order.Select(i => i.Level));
        Assert.Equal(hitPoints + plg.config.incrementHitPoints, plg.polyHitPoint);
        Assert.NotNull(Universe.ContinueData);
    }

    [Fact]
    public void PressAfterTheWaitSpeedsUpUntilTheNextTurn()
    {
        // Shortened so that the 0.3 s wait below passes it. A press straight after the shot comes
        // before the wait and does not speed up.
        var plg = Start(c => c.autoSpeedupWait = 0.2f);
        Play.WaitForAim(plg);
        Run(plg, "press 540 100");
        Run(plg, "release");
        Run(plg, "press 540 100");
        Assert.Equal(1, Time.timeScale);
        Run(plg, "release");
        Run(plg, "wait 0.3");
        Run(plg, "pause");
        Run(plg, "press 540 100");
        Assert.Equal(0, Time.timeScale);
        Run(plg, "release");
        Run(plg, "resume");
        Run(plg, "press 540 100");
        Assert.Equal(plg.config.speedUpTimeScale, Time.timeScale);
        Run(plg, "release");
        FramesUntil(() => plg.state == Playground.State.Gathering);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseStopsTimeAndAReleaseWhilePausedDoesNotShoot()
    {
        var plg = Start();
        Play.WaitForAim(plg);
        Run(plg, "pause");
        Assert.Equal(0, Time.timeScale);
        Run(plg, "press 540 100");
        Run(plg, "release");
        Assert.Equal(Playground.State.Pulling, plg.state);
        Run(plg, "resume");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PolyAtTheTopRowEndsTheGameAndKeepsTheBestScore()
    {
        var plg = Start();
        var heard = Listen("GAME_OVER");
        Play.WaitForAim(plg);
        plg.SaveData();
        plg.AddScore(5);
        // Reaching the top row takes 0.2 s, so the game is over by the 0.25 s wait.
        plg.MoveItemTo(plg.SpawnPoly(Vector2.zero), plg.roomRows - 1, time: 0.2f);
        Run(plg, "wait 0.25");
        Assert.Equal(Playground.State.Over, plg.state);
        Assert.Single(heard);
        Assert.Null(Universe.ContinueData);
        Assert.Equal(5, GameData.HighestScore);

        plg = Start(keepSave: true);
        Play.WaitForAim(plg);
        // Game over cleared the continue data, so the next start is a new game while the best
        // score stays.
        Assert.False(plg.isContinue);
        plg.AddScore(3);
        plg.OnPolyTouchedMax();
        Assert.Equal(5, GameData.HighestScore);
    }

    [Fact]
    public void SavedGameContinuesWholeOnANewStart()
    {
        var plg = Start();
        ShootDownAndReturn(plg);
        // Ordered by position so that the comparison does not depend on list order.
        string Items(Playground p) => string.Join(";", p.items.OrderBy(i => i.transform.position.y).ThenBy(i => i.transform.position.x).Select(i =>
            i is Poly poly ? $"{poly.type} {poly.Level} {poly.HP}/{poly.MaxHP} {poly.pointCount} {poly.Rotation} {poly.transform.position}" : $"{i.Level} {i.transform.position}"));
        var saved = (plg.turn, plg.difficulty, plg.polyHitPoint, plg.balls.Count, Items(plg));

        plg = Start(keepSave: true);
        Assert.True(plg.isContinue);
        Play.WaitForAim(plg);
        Assert.Equal(saved, (plg.turn, plg.difficulty, plg.polyHitPoint, plg.balls.Count, Items(plg)));
        Assert.False(Object.FindObjectOfType<TutorialUI>().content.activeSelf);
    }

    [Fact]
    public void TutorialHidesOnTheFirstShotOrALongDrag()
    {
        var plg = Start();
        var tutorial = Object.FindObjectOfType<TutorialUI>();
        ShootDownAndReturn(plg);
        Assert.False(tutorial.content.activeSelf);

        plg = Start();
        tutorial = Object.FindObjectOfType<TutorialUI>();
        Run(plg, "press 540 1900");
        Assert.True(tutorial.content.activeSelf);
        // A 60 px move while held counts as a long drag; the first press alone keeps the tutorial
        // shown.
        Run(plg, "press 600 1900");
        Assert.False(tutorial.content.activeSelf);
    }

    [Fact]
    public void OneRollPicksBombStarOrThePrefabsType()
    {
        var plg = Start();
        plg.config.bombChance = 1;
        Assert.Equal(Poly.Type.Bomb, plg.SpawnPoly(Vector2.zero).type);
        plg.config.bombChance = 0;
        plg.config.starChance = 1;
        var star = plg.SpawnPoly(Vector2.zero);
        Assert.Equal((Poly.Type.Star, 0f, 4), (star.type, star.Rotation, star.pointCount));
        plg.config.starChance = 0;
        // With the fixed seed, 40 spawns cover every prefab's point count.
        var counts = Enumerable.Range(0, 40).Select(i => plg.SpawnPoly(Vector2.zero)).Select(p => (p.type, p.pointCount)).Distinct();
        Assert.Equal(new[] { 3, 4, 5, 6 }, counts.Select(c => c.pointCount).OrderBy(n => n));
        Assert.All(counts, c => Assert.Equal(Poly.Type.Normal, c.type));
    }

    [Fact]
    public void TurnModeGivesEachRowOnePowerUpOnlyOnEveryNthTurn()
    {
        var plg = Start(c => c.powerupEachTurn = 2);
        // The first three rows each hold one power-up. With powerupEachTurn 2, the next new row
        // gets one and the row after it none.
        Assert.Equal(3, plg.items.OfType<PowerUp>().Count());
        foreach (int powerups in new[] { 1, 0 })
        {
            Play.WaitForAim(plg);
            Run(plg, "press 540 100");
            Run(plg, "release");
            FramesUntil(() => plg.state == Playground.State.Gathering);
            var row = plg.items.Where(i => i.Level == -1).ToList();
            Assert.Equal(powerups, row.OfType<PowerUp>().Count());
            Assert.True(row.Count > 1);
        }
    }

    [Fact]
    public void DifficultyRisesByKillsWhenNotByTurns()
    {
        var plg = Start(c =>
        {
            c.increaseDifficultyByTurns = false;
            c.increaseDifficultyInterval = 2;
        });
        Play.WaitForAim(plg);
        Assert.Equal(0, plg.difficulty);
        plg.OnPolyDead(null);
        Assert.Equal(0, plg.difficulty);
        plg.OnPolyDead(null);
        Assert.Equal(1, plg.difficulty);
    }

    [Fact]
    public void ExtraBallTiltsLeftStraightOrRight()
    {
        var plg = Start();
        // Select is lazy: the extra balls spawn only while the assert enumerates tilts, and
        // enumerating it twice would spawn more.
        var tilts = Enumerable.Range(0, 30).Select(i =>
        {
            plg.SpawnMoreBall(plg.balls[0]);
            return Mathf.Round(plg.balls.Last().rb.velocity.x);
        });
        Assert.Equal(new[] { -4f, 0, 4 }, tilts.Distinct().OrderBy(x => x));
    }
}
