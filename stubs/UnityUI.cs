/*
 * Stand-in for Unity's UI, event system, events, scene manager and DOTween's DOMove: only the
 * members the game's scripts call. It is neither Unity nor DOTween.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToList()) call(); }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToList()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        private void Awake() { current = this; }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public bool raycastTarget = true;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : MonoBehaviour
    {
        private bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return on; }
            set { if (on != value) { on = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        private int current;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        /// <summary>Fires onValueChanged only when the value changes.</summary>
        public int value
        {
            get { return current; }
            set { if (current != value) { current = value; onValueChanged.Invoke(value); } }
        }
    }

    /// <summary>Lays its children out in rows from the top left of its rectangle at each frame's end.</summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize;
        public Vector2 spacing;

        internal override void EndOfFrame()
        {
            if (!(transform is RectTransform area)) return;
            float stepX = cellSize.x + spacing.x;
            int columns = Math.Max(1, stepX > 0 ? (int)((area.rect.width - spacing.x) / stepX) : 1);
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                child.localPosition = new Vector3(
                    area.rect.x + spacing.x + (i % columns) * stepX + cellSize.x / 2,
                    area.rect.y + area.rect.height - spacing.y - (i / columns) * (cellSize.y + spacing.y) - cellSize.y / 2, 0);
                if (child is RectTransform cell) cell.rect = new Rect(-cellSize.x / 2, -cellSize.y / 2, cellSize.x, cellSize.y);
            }
        }
    }

    /// <summary>Hits the active Images and Texts under it whose rectangle holds the pointer.</summary>
    public class GraphicRaycaster : MonoBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var hits = new List<RaycastResult>();
            Collect(transform, eventData.position, hits);
            hits.Reverse(); // later in the hierarchy is drawn in front, and frontmost comes first
            resultAppendList.AddRange(hits);
        }

        private static void Collect(Transform node, Vector2 point, List<RaycastResult> hits)
        {
            if (!node.gameObject.activeSelf) return;
            Graphic graphic = node.GetComponent<Graphic>();
            if (graphic != null && graphic.raycastTarget && node is RectTransform area && area.Contains(point))
            {
                hits.Add(new RaycastResult { gameObject = node.gameObject });
            }
            for (int i = 0; i < node.childCount; i++) Collect(node.GetChild(i), point, hits);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string active;

        /// <summary>The host registers how each scene is built.</summary>
        public static void Register(string name, Action build) { builders[name] = build; }

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        /// <summary>As in Unity, the load happens at the start of the next frame.</summary>
        public static void LoadScene(string name)
        {
            Action build = builders[name];
            EngineLoop.beforeFrame = () =>
            {
                EngineLoop.beforeFrame = null;
                EngineLoop.DestroyScene();
                active = name;
                build();
            };
        }
    }
}

namespace DG.Tweening
{
    public class Tweener { }

    public static class ShortcutExtensions
    {
        /// <summary>Moves the transform to endValue over duration seconds as frames pass.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            float elapsed = 0;
            EngineLoop.AddTween(deltaTime =>
            {
                if (target.destroyed) return false;
                elapsed += deltaTime;
                float t = duration > 0 ? Math.Min(1, elapsed / duration) : 1;
                target.position = start + (endValue - start) * t;
                return t < 1;
            });
            return new Tweener();
        }
    }
}
