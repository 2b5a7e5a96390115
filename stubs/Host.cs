// The host's controls, stand-in only: what Unity's player and the device do around the project's
// code. play, example and the tests drive everything through these.
using System.Linq;
using DG.Tweening;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1 / 60f;

        static bool wasHeld;
        static float fixedTime;

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>The pointer's screen position in pixels, and whether its button is held.</summary>
        public static void SetPointer(Vector2 position, bool held)
        {
            Input.mousePosition = position;
            Input.held = held;
        }

        /// <summary>
        /// One frame: input edges, the fixed physics steps in scaled time, Start and Update,
        /// coroutines, tweens, then the end-of-frame destroys and graphic rebuilds.
        /// </summary>
        public static void Frame()
        {
            Input.down = Input.held && !wasHeld;
            Input.up = !Input.held && wasHeld;
            wasHeld = Input.held;

            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Scene.Update();
            Tweener.UpdateAll();
            Scene.DestroyPending();
            CanvasUpdateRegistry.PerformUpdate();
        }

        /// <summary>Destroys every object and resets time, input, physics, tweens and coroutines.</summary>
        public static void Clear()
        {
            foreach (var go in Scene.objects.Where(o => o.transform.parent == null).ToList()) Scene.DestroyNow(go);
            Scene.pendingDestroy.Clear();
            Scene.coroutines.Clear();
            Tweener.running.Clear();
            CanvasUpdateRegistry.pending.Clear();
            Physics2D.Clear();
            Time.time = fixedTime = 0;
            Time.timeScale = 1;
            SetPointer(Vector2.zero, wasHeld = false);
        }
    }
}
