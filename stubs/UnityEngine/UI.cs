// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): graphics
// rebuilt into meshes, text and images, selectables, the scroll rect, pointer events and UnityEvent.
// UI rects are in screen pixels, as on an overlay canvas.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            return screenPoint.x >= corners[0].x && screenPoint.x <= corners[2].x && screenPoint.y >= corners[0].y && screenPoint.y <= corners[2].y;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => listeners.ToList().ForEach(l => l(arg0));
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) { }
    }

    /// <summary>Sends the pointer's press, release and click to the UI object under it.</summary>
    public class EventSystem : MonoBehaviour
    {
        GameObject pressed;

        public static EventSystem current { get; private set; }

        private void OnEnable()
        {
            current = this;
        }

        public bool IsPointerOverGameObject() => Hit() != null;

        static GameObject Hit()
        {
            var hit = Scene.Components<Graphic>().LastOrDefault(g => g.isActiveAndEnabled && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, Input.mousePosition));
            return hit?.gameObject;
        }

        static T Handler<T>(GameObject go) where T : class
        {
            for (var t = go?.transform; t != null; t = t.parent)
            {
                var handler = t.GetComponent<T>();
                if (handler != null) return handler;
            }
            return null;
        }

        private void Update()
        {
            var data = new PointerEventData(this) { position = Input.mousePosition };
            if (Input.GetMouseButtonDown(0))
            {
                pressed = Hit();
                Handler<IPointerDownHandler>(pressed)?.OnPointerDown(data);
            }
            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                Handler<IPointerUpHandler>(pressed)?.OnPointerUp(data);
                var click = Handler<IPointerClickHandler>(pressed);
                if (click != null && click == Handler<IPointerClickHandler>(Hit())) click.OnPointerClick(data);
                pressed = null;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

    /// <summary>Graphics registered here are rebuilt at the end of the frame.</summary>
    public static class CanvasUpdateRegistry
    {
        internal static readonly List<Graphic> pending = new List<Graphic>();

        public static void RegisterCanvasElementForGraphicRebuild(Graphic element)
        {
            if (!pending.Contains(element)) pending.Add(element);
        }

        internal static void PerformUpdate()
        {
            var graphics = pending.ToList();
            pending.Clear();
            foreach (var g in graphics.Where(g => g != null)) g.Rebuild(CanvasUpdate.PreRender);
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
        public Vector2 uv0;

        public static UIVertex simpleVert => new UIVertex { color = Color.white };
    }

    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();

        public int currentVertCount => vertices.Count;

        public void Clear() => vertices.Clear();
        public void AddUIVertexQuad(UIVertex[] quad) => vertices.AddRange(quad);
        public void FillMesh(Mesh mesh) => mesh.vertices = vertices.Select(v => v.position).ToArray();
    }

    public class CanvasRenderer : Component
    {
        public void SetMesh(Mesh mesh) { }
        public void SetTexture(Texture texture) { }
    }

    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => (RectTransform)transform;
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        protected virtual void OnEnable()
        {
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            var mesh = new Mesh();
            vh.FillMesh(mesh);
            canvasRenderer.SetMesh(mesh);
        }
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable = true;

        protected virtual void Awake() { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class ScrollRect : MonoBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 position;

        public RectTransform content, viewport;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get => position;
            set
            {
                if (value == position) return;
                position = value;
                onValueChanged.Invoke(position);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => position.x;
            set => normalizedPosition = new Vector2(value, position.y);
        }
    }
}
