// Stand-in for Unity's engine services (UnityEngine): time, input, screen, application, debug log,
// PlayerPrefs, the camera, and the renderers and audio, which draw and play nothing here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        internal static bool held, down, up;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonDown(int button) => down;
        public static bool GetMouseButtonUp(int button) => up;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string persistentDataPath => Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
    }

    public static class Debug
    {
#if DEBUG
        public static bool isDebugBuild => true;
#else
        public static bool isDebugBuild => false;
#endif

        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        /// <summary>An editor gizmo: nothing is drawn here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    /// <summary>Kept as key=value lines in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value.ToString();
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye { Left, Right, Mono }

        public bool orthographic;
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;

        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => Scene.Components<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);

        /// <summary>Orthographic: left-bottom, left-top, right-top, right-bottom, in camera space.</summary>
        public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] outCorners)
        {
            float h = orthographicSize, w = h * aspect;
            float x0 = -w + 2 * w * viewport.xMin, x1 = -w + 2 * w * viewport.xMax;
            float y0 = -h + 2 * h * viewport.yMin, y1 = -h + 2 * h * viewport.yMax;
            outCorners[0] = new Vector3(x0, y0, z);
            outCorners[1] = new Vector3(x0, y1, z);
            outCorners[2] = new Vector3(x1, y1, z);
            outCorners[3] = new Vector3(x1, y0, z);
        }

        /// <summary>Orthographic: the ray starts on the near plane under the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = orthographicSize, w = h * aspect;
            var offset = new Vector3((position.x / Screen.width * 2 - 1) * w, (position.y / Screen.height * 2 - 1) * h, nearClipPlane);
            return new Ray(transform.position + offset, new Vector3(0, 0, 1));
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, textureRect = rect };
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Behaviour
    {
        public Color startColor = Color.white;
    }

    public class LineRenderer : Behaviour
    {
        Vector3[] positions = new Vector3[0];

        public float startWidth = 1;
        public Color startColor = Color.white, endColor = Color.white;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPositions(Vector3[] values) => values.Take(positions.Length).ToArray().CopyTo(positions, 0);

    }

    public class AudioClip : Object { }

    /// <summary>A device: nothing is played here.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { }
    }
}
