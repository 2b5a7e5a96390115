/*
 * Creates the game's scene under one inactive root: the camera, the playground with its parents
 * and edges, the guide, the ball, poly and power-up prefabs, one ball skin, the HUD, sound and
 * tutorial. It connects their fields to each other and activates the root last. Add and AddEdge
 * make each named child; AddEdge also gives it an edge collider and a line renderer of a given
 * width.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as Unity would load it: everything is wired under an inactive
/// root, then the root is activated so that Awake, OnEnable and Start run as in Unity.
/// </summary>
public static class GameScene
{
    public static Playground Build()
    {
        var root = new GameObject("Scene");
        root.SetActive(false);

        var cam = Add<Camera>(root, "Main Camera");
        cam.orthographic = true;
        // Placed at z -10 so that objects at z 0 lie in front of the orthographic camera.
        cam.transform.position = new Vector3(0, 0, -10);
        cam.gameObject.AddComponent<CameraExtra>().cam = cam;

        var plg = Add<Playground>(root, "Playground");
        plg.cam = cam;
        plg.config = ScriptableObject.CreateInstance<GameConfig>();
        plg.ballsParent = Add<Transform>(root, "Balls");
        plg.itemsParent = Add<Transform>(root, "Items");
        plg.extraLeft = Add<Transform>(root, "Extra Left").gameObject;
        plg.extraRight = Add<Transform>(root, "Extra Right").gameObject;

        var edges = Add<PlaygroundEdgeController>(root, "Edges");
        // The outside edge is drawn at 0.1 wide and both side walls at 0.05.
        edges.outsideEdge = AddEdge(root, "Outside Edge", 0.1f);
        edges.leftSide = AddEdge(root, "Left Side", 0.05f);
        edges.rightSide = AddEdge(root, "Right Side", 0.05f);
        edges.centre = Add<CircleCollider2D>(root, "Centre");
        // The centre is a trigger, so balls pass into it instead of bouncing off.
        edges.centre.isTrigger = true;
        plg.edgeController = edges;

        plg.guideController = Add<PlaygroundGuideController>(root, "Guide");
        plg.guideController.line = plg.guideController.gameObject.AddComponent<LineRenderer>();

        // Prefabs are kept under an inactive parent, so they never run themselves.
        var prefabs = Add<Transform>(root, "Prefabs").gameObject;
        prefabs.SetActive(false);

        var ball = Add<Ball>(prefabs, "Ball");
        ball.gameObject.AddComponent<Rigidbody2D>();
        ball.gameObject.AddComponent<CircleCollider2D>();
        ball.mainRenderer = ball.gameObject.AddComponent<SpriteRenderer>();
        // The secondary renderer is a child object, so it is tinted separately from the main
        // sprite.
        ball.secondRenderer = Add<SpriteRenderer>(ball.gameObject, "Secondary");
        ball.trail = ball.gameObject.AddComponent<TrailRenderer>();
        // Bounciness 1 keeps a shot ball's speed on every bounce; the idle material keeps the
        // defaults.
        ball.shootMaterial = new PhysicsMaterial2D { bounciness = 1 };
        ball.idleMaterial = new PhysicsMaterial2D();
        plg.ballPrefab = ball.gameObject;

        var outline = AddEdge(prefabs, "Poly", 0.05f);
        var poly = outline.gameObject.AddComponent<Poly>();
        poly.outline = outline;
        poly.hpLabel = Add<Text>(poly.gameObject, "HP");
        plg.polyPrefab = poly.gameObject;

        var powerup = Add<PowerUp>(prefabs, "PowerUp");
        powerup.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        powerup.gameObject.AddComponent<SpriteRenderer>();
        plg.powerupPrefab = powerup.gameObject;

        var blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        // One skin is enough: selectedIndex defaults to 0, so Selected finds it.
        Add<BallResources>(root, "Ball Resources").balls = new List<BallResource> { new BallResource { sprite = blank } };

        var ui = Add<GameUI>(root, "Game UI");
        ui.playground = plg;
        ui.scoreLabel = Add<Text>(ui.gameObject, "Score");
        ui.scoreLabel.text = "0";

        var sound = Add<SoundManager>(root, "Sound");
        sound.source = sound.gameObject.AddComponent<AudioSource>();
        sound.ballShot = new AudioClip();

        var tutorial = Add<TutorialUI>(root, "Tutorial");
        tutorial.content = Add<Transform>(tutorial.gameObject, "Content").gameObject;

        // Activating the root wakes every component at once, after all references are in place;
        // the prefabs stay inactive under their own parent.
        root.SetActive(true);
        return plg;
    }

    private static T Add<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        // For Transform, the existing component is returned, since AddComponent cannot add a
        // second one.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    private static EdgeLine AddEdge(GameObject parent, string name, float width)
    {
        var edge = Add<EdgeLine>(parent, name);
        edge.edge = edge.gameObject.AddComponent<EdgeCollider2D>();
        edge.line = edge.gameObject.AddComponent<LineRenderer>();
        edge.line.startWidth = width;
        return edge;
    }
}
