/*
 * xUnit tests drive the library's UI and math helpers through the LibraryExample builders. Scene
 * tests first call Host.Clear() so objects from earlier tests do not leak in. They then build
 * components, advance frames with Frames or Host.Frame, and assert on the resulting state. The
 * bool and position passed to Frames hold a pointer down or release it at that point, which
 * exercises press, drag and snapping paths. The pure math tests need no host state and skip the
 * reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using ZalraFen;
using static LibraryExample;

public class LibraryTests
{
    [Fact]
    public void PopupsShowWithDataCloseAndWarnWhenUnknown()
    {
        Host.Clear();
        var popups = BuildPopups();
        var message = popups.ShowPopup<MessagePopup>("Hello");
        var reward = (MessagePopup)popups.ShowPopup("reward", "50 coins");
        Assert.Equal(("Hello", "50 coins", true), (message.text, reward.text, message.gameObject.activeSelf));
        // Render order follows show order: the first open popup gets 0 and the second gets 1.
        Assert.Equal((0, 1), (message.RenderOrder, reward.RenderOrder));
        // Showing a popup that is already open returns the same instance and keeps its "Hello"
        // text and order 0.
        Assert.Same(message, popups.ShowPopup<MessagePopup>("Bye"));
        Assert.Equal(("Hello", 0), (message.text, message.RenderOrder));
        reward.OnClosePressed();
        // After closing, the reward popup can be shown again and takes the new data.
        Assert.Equal("80 coins", ((MessagePopup)popups.ShowPopup("reward", "80 coins")).text);

        var (console, log) = (Console.Out, new StringWriter());
        Console.SetOut(log);
        var shop = popups.ShowPopup("shop");
        // Output is restored before the asserts run, so a failing assert cannot leave Console
        // redirected for later tests.
        Console.SetOut(console);
        Assert.Null(shop);
        Assert.Equal("Warning: No popup with tag shop", log.ToString().Trim());
    }

    [Fact]
    public void OpeningATabClosesTheOthers()
    {
        Host.Clear();
        var tabs = BuildTabs().tabs;
        // Toggling the third tab hides the other two.
        tabs[2].BtnToggle();
        Assert.Equal(new[] { false, false, true }, tabs.Select(t => t.gameObject.activeSelf));
    }

    [Fact]
    public void SlideTabButtonSlidesAndTheSnapperSettles()
    {
        Host.Clear();
        Build<EventSystem>();
        var slide = BuildSlideTabs();
        var scroll = slide.scrollRect;
        // Holding over the second of three tabs lands on the middle page, 0.5, and moves the
        // indicator's left anchor to one third.
        Frames(30, true, slide.tabConnections.connections[1].t2.transform.position);
        Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 4);
        Assert.Equal(1 / 3f, slide.indicator.anchorMin.x, 4);

        scroll.horizontalNormalizedPosition = 0.8f;
        // While the pointer is held inside the viewport, the snapper leaves 0.8 alone.
        Frames(30, true, scroll.viewport.position);
        Assert.Equal(0.8f, scroll.horizontalNormalizedPosition);
        // Once released, 0.8 settles on the nearest page, which is 1 and not 0.5.
        Frames(30, false, scroll.viewport.position);
        Assert.Equal(1, scroll.horizontalNormalizedPosition, 4);
    }

    [Fact]
    public void SlideStepsByTapSlideSpeedAndLandsOnTarget()
    {
        Host.Clear();
        var slide = BuildSlideTabs();
        var positions = new List<double>();
        // Positions are rounded to four places so the float steps compare exactly.
        slide.scrollRect.onValueChanged.AddListener(v => positions.Add(Math.Round(v.x, 4)));
        foreach (int tab in new[] { 2, 0 })
        {
            // The snapper stays disabled until the slide ends, so each loop waits for one full
            // slide.
            slide.SlideTo(slide.tabConnections.connections[tab].t1);
            while (slide.scrollRectSnapper.tempDisable) Host.Frame();
        }
        // The last page is at 1 and the first at 0.
        Assert.Equal(new[] { 0.15, 0.3, 0.45, 0.6, 0.75, 0.9, 1, 0.85, 0.7, 0.55, 0.4, 0.25, 0.1, 0 }, positions);
        Assert.Equal(0, slide.scrollRect.horizontalNormalizedPosition, 6);
    }

    [Fact]
    public void SnapperGlidesToTheNearestStep()
    {
        Host.Clear();
        // A count of 4 gives steps 0, 1/3, 2/3 and 1. 0.3 is nearest 1/3.
        Assert.Equal(1 / 3f, MathUtils.StepSnap(0, 1, 0.3f, 4), 6);

        var scroll = BuildSlideTabs().scrollRect;
        // Held outside the viewport: it glides snapSpeed / snapCount a frame.
        scroll.horizontalNormalizedPosition = 0.8f;
        Frames(1, true, Vector2.one * 600);
        // One frame moves 0.8 by 0.1/3 toward the nearest step, 1.
        Assert.Equal(0.8f + 0.1f / 3, scroll.horizontalNormalizedPosition, 5);
        // The 0.2 gap closes in six such frames, so 30 frames end exactly on 1.
        Frames(30, true, Vector2.one * 600);
        Assert.Equal(1, scroll.horizontalNormalizedPosition, 5);
    }

    [Fact]
    public void DashedOutlineDotsTurnAroundTheRoundedRect()
    {
        Host.Clear();
        var outline = BuildOutline(false);
        Frames(60);
        var mesh = new Mesh();
        outline.vertHelper.FillMesh(mesh);
        var v = mesh.vertices;
        // Each dot is a quad of four vertices. The midpoint of opposite corners 0 and 2 is the
        // dot's centre.
        var dots = Enumerable.Range(0, 20).Select(i => (Vector2)(v[4 * i] + v[4 * i + 2]) / 2).ToList();
        // 100x100 with corners of radius 25: each dot is 25 from the inner square. A quarter turn
        // in 1 s takes the first dot from the start of the bottom side to that of the right side.
        Assert.All(dots, d => Assert.Equal(25, (d - new Vector2(Mathf.Clamp(d.x, -25, 25), Mathf.Clamp(d.y, -25, 25))).magnitude, 3));
        // (50, -25) is where the right side's straight edge begins.
        Assert.Equal(0, (dots[0] - new Vector2(50, -25)).magnitude, 1);
    }

    [Fact]
    public void DotsAreCountedOrSpaced()
    {
        Host.Clear();
        var counted = BuildOutline(false);
        var spaced = BuildOutline(true);
        Frames(1);
        Assert.Equal(counted.dotCount, counted.vertHelper.currentVertCount / 4);
        // 4 * 50 + 2π * 25 ≈ 357.08: four straight edges plus one full circle made from the
        // corners.
        float circumference = 4 * 50 + 2 * Mathf.PI * 25;
        // Each spaced dot takes its height times (1 + spacing), and the count is floored.
        Assert.Equal(Mathf.FloorToInt(circumference / (spaced.dotSize.y * (1 + spaced.dotSpacing))), spaced.vertHelper.currentVertCount / 4);
    }

    [Fact]
    public void TagAnimatorPlaysTheSpritesThenReportsTheEnd()
    {
        Host.Clear();
        var eye = BuildEye();
        var shown = new List<string>();
        (string, double) end = default;
        // The end handler records the sprite and time when it fires, and the blink ends on "shut"
        // at 0.5 s.
        TagAnimator.Animate(eye, "blink", 0.5f).onFinished = () => end = (eye.Renderer.sprite.name, Math.Round(Time.time, 1));
        for (int i = 0; i < 40; i++, Host.Frame()) shown.Add(eye.Renderer.sprite.name);
        Assert.Equal(new[] { "open", "half", "shut" }, shown.Distinct());
        Assert.Equal(("shut", 0.5), end);

        // One sprite: shown at once, and the end still reported.
        var animator = eye.GetComponent<TagAnimator>();
        // The added animation has only the "half" sprite.
        animator.animations.Add(new TaggedAnimation { tag = "wink", sprites = animator.animations[0].sprites.GetRange(1, 1) });
        TagAnimator.Animate(eye, "wink", 0).onFinished = () => end = (eye.Renderer.sprite.name, 0);
        Frames(1);
        // With zero duration and one sprite, the end still fires after a single frame.
        Assert.Equal(("half", 0.0), end);
    }

    [Fact]
    public void StoppedAnimationReportsNoEndUnlessAlsoFinished()
    {
        Host.Clear();
        var eye = BuildEye();
        int ends = 0;
        var stopped = TagAnimator.Animate(eye, "blink", 0.5f);
        stopped.onFinished = () => ends++;
        stopped.Stop();
        var finished = TagAnimator.Animate(eye, "blink", 0.5f);
        finished.onFinished = () => ends++;
        finished.Stop(alsoFinished: true);
        // The plain Stop reported nothing. Stop with alsoFinished ran its handler at once.
        Assert.Equal(1, ends);
        // No handler fires later, and the sprite is back to "open".
        Frames(60);
        Assert.Equal((1, "open"), (ends, eye.Renderer.sprite.name));
    }

    [Fact]
    public void FpsReadsSixtyInUnscaledTime()
    {
        Host.Clear();
        var fps = Build<FPS>().GetComponent<Text>();
        // A time scale of 0 stops scaled time, so the reading of 60 must come from unscaled time.
        Time.timeScale = 0;
        Frames(60);
        Assert.Equal("60", fps.text);
    }

    [Fact]
    public void DebugOnlyObjectStaysInDebugBuilds()
    {
        Host.Clear();
        var debugOnly = Build<DebugOnlyObject>();
        Frames(1);
        // The object survives only in debug builds. Unity's null check turns true once it is
        // destroyed.
        Assert.Equal(Debug.isDebugBuild, debugOnly != null);
    }

    [Fact]
    public void ScaleButtonShrinksGrowsBackAndClicksTheToggleSprite()
    {
        Host.Clear();
        Build<EventSystem>();
        var button = BuildSoundButton();
        var toggle = button.GetComponent<UIToggleSprite>();
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);
        Frames(12, true, button.transform.position);
        // Holding for 12 frames shrinks the button to 0.8 without firing a click.
        Assert.Equal((0.8f, 0), (button.transform.localScale.x, clicks));
        Frames(12, false, button.transform.position);
        // Releasing grows it back to 1, clicks once and switches the toggle to its off sprite.
        Assert.Equal((1f, 1), (button.transform.localScale.x, clicks));
        Assert.Same(toggle.spriteOff, toggle.image.sprite);
        Frames(1, true, button.transform.position);
        Frames(1, false, button.transform.position);
        // A second click switches the toggle back on.
        Assert.Same(toggle.spriteOn, toggle.image.sprite);

        // Released during the shrink, pressed again during the grow-back: it stays small while held.
        Frames(3, true, button.transform.position);
        // Releasing mid-shrink starts the grow-back, and that routine is still running here.
        Frames(9, false, button.transform.position);
        Assert.True(button.GoingUp && button.ScaleRoutine != null);
        // Pressing again during the grow-back shrinks the button, and it stays at 0.8 while held.
        Frames(30, true, button.transform.position);
        Assert.Equal(0.8f, button.transform.localScale.x);
        // Frames that overshoot the scale time still end on the original scale.
        Time.timeScale = 1.8f;
        Frames(30, false, button.transform.position);
        Assert.Equal(1f, button.transform.localScale.x);
    }

    [Fact]
    public void QuadraticFunctionEvaluatesAndSolves()
    {
        var f = new QuadraticFunction(1, 2, -8);
        // 3² + 2·3 − 8 = 7. The roots are 2 and −4, and FindX(true) returns the second one.
        Assert.Equal((7f, 2f, -4f), (f.Evaluate(3), f.FindX(), f.FindX(true)));
        // With a = 0 the function is linear, 2x − 8 = 0, giving 4. x² + 1 has no real root, giving
        // NaN.
        Assert.Equal((4f, float.NaN), (new QuadraticFunction(0, 2, -8).FindX(), new QuadraticFunction(1, 0, 1).FindX()));
        // Each finder solves a·x² + b·x + c = 0 at x = 2 for the missing coefficient. For example,
        // 4a + 4 − 8 = 0 gives a = 1.
        Assert.Equal((1f, 2f, -8f), (QuadraticFunction.FindA(2, -8, 2), QuadraticFunction.FindB(1, -8, 2), QuadraticFunction.FindC(1, 2, 2)));
    }

    [Fact]
    public void RangesTakeEndsInEitherOrder()
    {
        var range = new RangeFloat(5, 2);
        // Reversed ends still interpolate from 2 to 5. A t of 2 stops at 5 and does not
        // extrapolate to 8.
        Assert.Equal((3.5f, 5f), (range.Evaluate(0.5f), range.Evaluate(2)));
        // The integer range takes 3.5 down to 3.
        Assert.Equal(3, new RangeInteger(5, 2).Evaluate(0.5f));
    }

    [Fact]
    public void RangeIntegerRndDrawsBothEnds()
    {
        var range = new RangeInteger(5, 2);
        // Two hundred draws are enough to see both ends, 2 and 5, as well as the values between
        // them.
        Assert.Equal(new[] { 2, 3, 4, 5 }, Enumerable.Range(0, 200).Select(i => range.Rnd).Distinct().OrderBy(n => n));
        Assert.Equal(5, range.Evaluate(1));
    }

    [Fact]
    public void CameraExtraFitsTheWidth()
    {
        Host.Clear();
        Host.SetScreen(1920, 1080);
        // 5 / (1920 / 1080) ≈ 2.8125 keeps the width fixed on a 16:9 screen.
        Assert.Equal(5 / (1920f / 1080), BuildCamera().orthographicSize, 4);
    }
}
