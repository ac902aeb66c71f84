/*
 * Stand-in for the Unity engine (UnityEngine), which can't run here: not the engine, only the
 * object model, transform hierarchy, camera, renderer visibility and frame loop that the overlay's
 * scripts rely on, with the members that they and the host program in example/ call. Engine (no
 * Unity type) is what the host uses to run frames; Input.mousePosition and Application.isFocused
 * can be set by it, as the user's pointer and window focus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>
        /// A destroyed object compares equal to null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o && this == o;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Clones the object, its children and its components' field values. Without a parent the
        /// clone is a root object.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            return original.Clone(parent);
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.toDestroy.Add(obj);
        }

        public static T FindObjectOfType<T>()
        {
            return Engine.ActiveObjects().SelectMany(g => g.components.OfType<T>()).FirstOrDefault();
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        internal Component Copy()
        {
            var copy = (Component)MemberwiseClone();
            copy.awoken = copy.started = false;
            return copy;
        }

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class MonoBehaviour : Component
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// A new object is a root object. With RectTransform among the types it is a UI object.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            transform.parent = null;
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
            {
                Attach((Component)Activator.CreateInstance(type, true));
            }
        }

        private GameObject()
        {
        }

        private Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)Attach((Component)Activator.CreateInstance(typeof(T), true));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// Depth first, this object first, active objects only.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return transform.Walk().Select(t => t.gameObject).Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public static GameObject Find(string name)
        {
            return Engine.ActiveObjects().FirstOrDefault(g => g.name == name);
        }

        internal GameObject Clone(Transform parent)
        {
            var clone = new GameObject { name = name, activeSelf = activeSelf };
            components.ForEach(c => clone.Attach(c.Copy()));
            clone.transform = (Transform)clone.components[0];
            clone.transform.children = new List<Transform>();
            clone.transform.parentTransform = null;
            clone.transform.parent = parent;
            transform.children.ForEach(child => child.gameObject.Clone(clone.transform));
            return clone;
        }
    }

    /// <summary>
    /// Position and scale through the parents, with no rotation. Enumerates its children in sibling
    /// order.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Setting the parent keeps the local position and scale.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Siblings.Remove(this);
                parentTransform = value;
                Siblings.Add(this);
            }
        }

        internal void Detach() => Siblings.Remove(this);

        private List<Transform> Siblings => parentTransform == null ? Engine.roots : parentTransform.children;

        public Vector3 position => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point) => position + Vector3.Scale(lossyScale, point);

        public void SetSiblingIndex(int index)
        {
            var siblings = Siblings;
            siblings.Remove(this);
            siblings.Insert(Math.Min(index, siblings.Count), this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal IEnumerable<Transform> Walk() => new[] { this }.Concat(children.ToList().SelectMany(c => c.Walk()));
    }

    /// <summary>
    /// The transform of a UI object. Its rect is its size; a size change reaches the object's
    /// UIBehaviours.
    /// </summary>
    public class RectTransform : Transform
    {
        private Vector2 size;

        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta
        {
            get => size;
            set
            {
                if (value == size)
                {
                    return;
                }
                size = value;
                if (gameObject.activeInHierarchy)
                {
                    gameObject.GetComponents<EventSystems.UIBehaviour>().ToList().ForEach(b => b.DimensionsChanged());
                }
            }
        }

        public Rect rect => new Rect(0, 0, size.x, size.y);
    }

    /// <summary>
    /// Orthographic: orthographicSize world units from the view's centre to its top edge, the
    /// width following Screen's aspect.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;

        public static Camera main => FindObjectOfType<Camera>();

        private float PixelsPerUnit => Screen.height / (2 * orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit + c.x, (p.y - Screen.height / 2f) / PixelsPerUnit + c.y, p.z + c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// Stands in for the sprite's pivot: where the position lies in the bounds, as a fraction
        /// of the size (lossyScale).
        /// </summary>
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// True while the bounds overlap the main camera's view.
        /// </summary>
        public bool isVisible
        {
            get
            {
                var camera = Camera.main;
                var (min, max) = Bounds();
                var viewMin = camera.ViewportToWorldPoint(Vector3.zero);
                var viewMax = camera.ViewportToWorldPoint(Vector3.one);
                return min.x < viewMax.x && max.x > viewMin.x && min.y < viewMax.y && max.y > viewMin.y;
            }
        }

        internal bool Contains(Vector3 point)
        {
            var (min, max) = Bounds();
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
        }

        private (Vector3, Vector3) Bounds()
        {
            var size = transform.lossyScale;
            var min = transform.position - Vector3.Scale(size, pivot);
            return (min, min + size);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;

        public bool blocksRaycasts { get; set; } = true;
    }

    public class Canvas : Component
    {
        /// <summary>
        /// Raised before the canvases are drawn, once a frame: where the layout is done.
        /// </summary>
        public static event Action willRenderCanvases;

        public static void ForceUpdateCanvases()
        {
            willRenderCanvases?.Invoke();
        }

        internal static void Reset()
        {
            willRenderCanvases = null;
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera camera, Vector3 worldPoint) => camera.WorldToScreenPoint(worldPoint);
    }

    public static class Time
    {
        private static float fixedStep = 0.02f;

        public static float deltaTime { get; internal set; }

        /// <summary>
        /// Kept above 0.0001 s, as Unity keeps it.
        /// </summary>
        public static float fixedDeltaTime { get => fixedStep; set => fixedStep = Math.Max(value, 0.0001f); }
    }

    public static class Screen
    {
        public static int width { get; private set; }

        public static int height { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static bool isFocused { get; set; }
    }

    public static class Input
    {
        /// <summary>
        /// Screen pixels from the bottom left; outside the screen when the pointer is out of the
        /// window.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
    }

    /// <summary>
    /// No Unity type: the host's handle on the engine's scene and frame loop.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static double time, fixedTime;
        private static GameObject hovered;

        /// <summary>
        /// Empties the scene and sets the clocks, window, pointer and focus back.
        /// </summary>
        public static void Reset()
        {
            roots.Clear();
            toDestroy.Clear();
            Canvas.Reset();
            time = fixedTime = 0;
            hovered = null;
            Time.fixedDeltaTime = 0.02f;
            Screen.SetResolution(400, 600, false);
            Input.mousePosition = new Vector3(-1, -1);
            Application.isFocused = true;
        }

        /// <summary>
        /// Awake and Start where due, FixedUpdate in steps of Time.fixedDeltaTime up to the new
        /// time, the pointer's OnMouseEnter/OnMouseExit, Update, the canvases, then the objects
        /// destroyed during the frame.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            Begin();
            time += seconds;
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-7)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendStarted("FixedUpdate");
            }
            Time.deltaTime = seconds;
            Hover();
            Begin();
            SendStarted("Update");
            Canvas.ForceUpdateCanvases();
            Flush();
        }

        /// <summary>
        /// The scene's root objects in order.
        /// </summary>
        public static IEnumerable<Transform> Roots() => roots.ToList();

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            return roots.ToList().SelectMany(r => r.Walk()).Select(t => t.gameObject).Where(g => g.activeInHierarchy && !g.destroyed);
        }

        /// <summary>
        /// Evaluated lazily, so an object deactivated during a pass gets no later call in it.
        /// </summary>
        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return ActiveObjects().ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                .Where(b => b.gameObject.activeInHierarchy && !b.destroyed);
        }

        private static void SendStarted(string message)
        {
            Behaviours().Where(b => b.started).ToList().ForEach(b => Send(b, message));
        }

        /// <summary>
        /// Awake of every pending component before any Start.
        /// </summary>
        private static void Begin()
        {
            foreach (var b in Behaviours().Where(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
        }

        /// <summary>
        /// The hovered object is the last one in the hierarchy whose renderer lies under the
        /// pointer.
        /// </summary>
        private static void Hover()
        {
            var camera = Camera.main;
            var over = camera != null && EventSystems.EventSystem.IsPointerOverWindow();
            var point = over ? camera.ScreenToWorldPoint(Input.mousePosition) : Vector3.zero;
            var target = over ? ActiveObjects().LastOrDefault(g => g.GetComponent<Renderer>()?.Contains(point) == true) : null;
            if (target == hovered)
            {
                return;
            }
            if (hovered != null)
            {
                hovered.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, "OnMouseExit"));
            }
            hovered = target;
            target?.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, "OnMouseEnter"));
        }

        /// <summary>
        /// Calls a message method, private or public, declared on the type or a base class. An
        /// exception is written to stderr and the loop goes on, as Unity's console does.
        /// </summary>
        private static void Send(MonoBehaviour behaviour, string message)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"{e.InnerException.GetType().Name}: {e.InnerException.Message} ({key.Item1.Name}.{message})");
            }
        }

        private static void Flush()
        {
            foreach (var obj in toDestroy.ToList())
            {
                if (obj is GameObject gameObject)
                {
                    foreach (var t in gameObject.transform.Walk())
                    {
                        t.gameObject.destroyed = true;
                        t.gameObject.components.ForEach(c => c.destroyed = true);
                    }
                    gameObject.transform.Detach();
                }
                else if (obj is Component component)
                {
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
            toDestroy.Clear();
        }
    }
}
