/*
 * Builds a small scene for each part of the UI library, steps it frame by frame and prints what
 * each part shows. Every builder creates its objects through Add, which leaves a root inactive and
 * its children under it, sets the fields the component needs, and only then calls Activate, so
 * components wake with their fields already set. Frames moves the pointer once and then runs
 * frames, which drives the animators, popups, tabs, scroll snapping, outline and button. Say
 * prints each result to the console.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZalraFen;

public class MessagePopup : UIPopup
{
    public string text;

    public override void LoadData(params object[] os)
    {
        text = GetData(os, 0, "");
    }
}

public class Eye : MonoBehaviour, IAnimated
{
    /// <summary>
    /// The one tag this object offers to TagAnimator; BuildEye registers an animation under the
    /// same tag.
    /// </summary>
    public string[] Tags => new[] { "blink" };
    /// <summary>
    /// Looked up with GetComponent on every access; BuildEye adds the SpriteRenderer before
    /// activation.
    /// </summary>
    public SpriteRenderer Renderer => GetComponent<SpriteRenderer>();
}

// Each part of the UI library in one scene, built as Unity loads one.
public static class LibraryExample
{
    public static void Main()
    {
        Build<EventSystem>();
        var eye = BuildEye();
        // onFinished is set on the object that Animate returns, so the message names the sprite
        // shown when that run ended.
        TagAnimator.Animate(eye, "blink", 0.5f).onFinished = () => Say($"Tag animator: 'blink' ended at {Time.time:F2} s on '{eye.Renderer.sprite.name}'");
        Frames(40);
        // A second run is stopped right after it starts, so the sprite printed below is whatever
        // the stop leaves.
        TagAnimator.Animate(eye, "blink", 0.5f).Stop();
        Frames(60);
        Say($"  another stopped at once: stays '{eye.Renderer.sprite.name}'");

        var popups = BuildPopups();
        var message = popups.ShowPopup<MessagePopup>("Hello");
        // By tag, ShowPopup returns the base type, so the cast relies on BuildPopups making every
        // popup a MessagePopup.
        var reward = (MessagePopup)popups.ShowPopup("reward", "50 coins");
        reward.OnClosePressed();
        Say($"Popups: by type '{message.text}', by tag '{reward.text}' above it (sibling {reward.RenderOrder} > {message.RenderOrder}), closed; tag 'shop':");
        // No popup carries the tag 'shop', so this call shows what the controller does with an
        // unknown tag.
        popups.ShowPopup("shop");

        var tabs = BuildTabs().tabs;
        tabs[2].BtnToggle();
        Say($"Tabs: Home open, Settings pressed: open {string.Join(", ", tabs.Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.name))}");

        var slide = BuildSlideTabs();
        var scroll = slide.scrollRect;
        var moves = new[] { "", "" };
        // Each scroll change is added to the first string while the snapper's tempDisable is set
        // and to the second otherwise, which separates the tab's own slide from the snapper's
        // moves.
        scroll.onValueChanged.AddListener(v => moves[slide.scrollRectSnapper.tempDisable ? 0 : 1] += $" {v.x:F2}");
        // The pointer is held over the third button for 30 frames.
        Frames(30, true, slide.tabConnections.connections[2].t2.transform.position);
        Say($"Slide tabs: button 3 pressed, slides{moves[0]}, snaps{moves[1]}; indicator at {slide.indicator.anchorMin.x:F2}");
        scroll.horizontalNormalizedPosition = 0.4f;
        // The position is set directly, then the pointer is held in the viewport so the snapper
        // sees a drag in progress; the release at the next step lets it act.
        Frames(30, true, scroll.viewport.position);
        Say($"  dragged to 0.40, held in the viewport: {scroll.horizontalNormalizedPosition:F2}");
        Frames(30, false, scroll.viewport.position);
        Say($"  released: {scroll.horizontalNormalizedPosition:F2}");

        var counted = BuildOutline(false);
        var spaced = BuildOutline(true);
        Frames(60);
        Say($"Dashed outline: {counted.vertHelper.currentVertCount / 4} dots counted, {spaced.vertHelper.currentVertCount / 4} spaced, turned {spaced.rotationShift:F2} round in 1 s");

        var fps = Build<FPS>().GetComponent<Text>();
        var debugOnly = Build<DebugOnlyObject>();
        Frames(60);
        Say($"FPS after 1 s: {fps.text}; DebugOnlyObject kept: {debugOnly != null} (isDebugBuild {Debug.isDebugBuild})");

        var sound = BuildSoundButton().transform;
        var image = sound.GetComponent<Image>();
        Frames(12, true, sound.position);
        Say($"ScaleButton '{image.sprite.name}' held: scale {sound.localScale.x:F2}");
        Frames(12, false, sound.position);
        Say($"  released: clicked to '{image.sprite.name}', scale {sound.localScale.x:F2}");

        var f = new QuadraticFunction(1, 2, -8);
        var ri = new RangeInteger(5, 2);
        Say($"{f}: f(3) = {f.Evaluate(3)}, roots {f.FindX()}, {f.FindX(true)}");
        // Ninety-nine draws of Rnd, with repeats removed and sorted, show which integers the
        // reversed range can produce.
        Say($"RangeFloat(5, 2) at 0.5: {new RangeFloat(5, 2).Evaluate(0.5f)}; RangeInteger(5, 2) at 0.5: {ri.Evaluate(0.5f)}, Rnd: {string.Join(" ", Enumerable.Range(0, 99).Select(i => ri.Rnd).Distinct().OrderBy(n => n))}");

        Say($"CameraExtra, half-width 5, {Screen.width}x{Screen.height}: orthographicSize {BuildCamera().orthographicSize:F2}");
    }

    public static PopupController BuildPopups()
    {
        var controller = Add<PopupController>();
        // Two popups, one untagged and one tagged "reward", both start hidden so that only
        // ShowPopup brings them up.
        foreach (var tag in new[] { "", "reward" })
        {
            var popup = Add<MessagePopup>(controller);
            popup.uniqueTag = tag;
            popup.gameObject.SetActive(false);
        }
        return Activate(controller);
    }

    public static UITabGroup BuildTabs()
    {
        var group = Add<UITabGroup>();
        foreach (var name in new[] { "Home", "Shop", "Settings" })
        {
            // Only Home starts open; BtnToggle on Settings then shows how the group changes which
            // tabs are active.
            Add<UITab>(group, name: name).gameObject.SetActive(name == "Home");
        }
        return Activate(group);
    }

    public static UISlideTabGroup BuildSlideTabs()
    {
        var group = Add<UISlideTabGroup>();
        var scroll = group.scrollRect = Add<ScrollRect>(group);
        scroll.viewport = Add<RectTransform>(scroll, 50, 200);
        scroll.content = Add<RectTransform>(scroll.viewport, 150, 200);
        scroll.content.sizeDelta = Vector2.zero;
        group.scrollRectSnapper = Add<ScrollRectSnapper>(group);
        group.scrollRectSnapper.scrollRect = scroll;
        group.indicator = Add<RectTransform>(group);
        for (int i = 0; i < 3; i++)
        {
            // Buttons sit at x 50, 150 and 250 on y 300, and each page sits at the same x inside
            // the content, so button i and page i line up.
            var button = Add<Image>(group, 50 + 100 * i, 300).gameObject.AddComponent<UISlideTabButton>();
            var page = Add<UISlideTab>(scroll.content, 50 + 100 * i, 200);
            group.tabConnections.connections.Add(new Connection<UISlideTab, UISlideTabButton> { t1 = page, t2 = button });
        }
        return Activate(group);
    }

    public static UIDashedOutline BuildOutline(bool spaced)
    {
        var outline = Add<UIDashedOutline>();
        outline.cornersRoundness = 0.5f;
        outline.useDotSpacing = spaced;
        outline.rotationSpeed = 0.25f;
        return Activate(outline);
    }

    public static Eye BuildEye()
    {
        var eye = Add<Eye>();
        eye.gameObject.AddComponent<SpriteRenderer>();
        var blink = new TaggedAnimation { tag = "blink", sprites = new[] { "open", "half", "shut" }.Select(MakeSprite).ToList() };
        eye.gameObject.AddComponent<TagAnimator>().animations.Add(blink);
        return Activate(eye);
    }

    /// <summary>
    /// Used for components that need no wiring between Add and Activate.
    /// </summary>
    public static T Build<T>() where T : Component => Activate(Add<T>());

    public static ScaleButton BuildSoundButton()
    {
        var toggle = Add<UIToggleSprite>(null, 540, 960);
        toggle.image = toggle.gameObject.AddComponent<Image>();
        toggle.spriteOn = MakeSprite("sound on");
        toggle.spriteOff = MakeSprite("sound off");
        toggle.UpdateSprite(true);
        var button = toggle.gameObject.AddComponent<ScaleButton>();
        // Passes false while the image shows spriteOn and true otherwise, so each click switches
        // between the two sprites.
        button.onClick.AddListener(() => toggle.UpdateSprite(toggle.image.sprite != toggle.spriteOn));
        return Activate(button);
    }

    public static Camera BuildCamera()
    {
        var cam = Add<Camera>();
        cam.orthographic = true;
        cam.gameObject.AddComponent<CameraExtra>().cam = cam;
        return Activate(cam);
    }

    public static void Frames(int frames, bool held = false, Vector2 at = default)
    {
        // The pointer is set once and stays as given for all the frames; by default it rests at
        // (0, 0), not held.
        Host.SetPointer(at, held);
        for (int i = 0; i < frames; i++)
        {
            Host.Frame();
        }
    }

    static Sprite MakeSprite(string name)
    {
        // A 1x1 texture is enough, because only the sprite's name is printed.
        var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    static void Say(string line) => Console.WriteLine(line);

    // Without a parent: an inactive root, activated once built.
    static T Add<T>(Component parent = null, float x = 0, float y = 0, string name = null) where T : Component
    {
        // Without a name, the object is named after the component type.
        var go = new GameObject(name ?? typeof(T).Name);
        // A child stays active itself but inactive in the hierarchy under its inactive root, so
        // components added below wait, like the root's, for the root to be activated.
        go.SetActive(parent != null);
        if (parent != null) go.transform.parent = parent.transform;
        // Every GameObject already has a Transform, so for Transform the existing one is returned
        // rather than added.
        var component = go.GetComponent<T>() ?? go.AddComponent<T>();
        component.transform.position = new Vector3(x, y);
        return component;
    }

    static T Activate<T>(T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }
}
