// Stands in for the Unity engine and TextMeshPro: only the members that the scripts, the example and
// the tests call. Engine.Frame runs one frame: a scene asked for loads, rigidbodies move, triggers are
// sent, Start and Update run, coroutines step, time advances, and due destroys are carried out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class CreateAssetMenuAttribute : Attribute { public string menuName; }

    public static class Engine
    {
        internal static List<GameObject> objects;
        internal static List<Coroutine> routines;
        internal static List<(GameObject g, double at)> doomed;
        internal static HashSet<(Collider2D, Collider2D)> contacts;
        internal static HashSet<(int, int)> ignore;
        internal static int frames;
        public static double time;
        public static int scene;
        internal static int load;
        public static bool quit;
        public static Action[] scenes;

        static Engine() => Reset();

        // An empty world at time 0, with no input held.
        public static void Reset()
        {
            objects = new(); routines = new(); doomed = new(); contacts = new(); ignore = new();
            time = frames = 0; scene = load = -1; quit = false;
            Input.Horizontal = Input.Vertical = 0; Input.Fire1 = Input.was = false; Random.r = new(1);
        }

        public static void Frame()
        {
            if (load >= 0)
            {
                Sweep();
                foreach (var g in objects) g.dead = !g.keep;
                objects.RemoveAll(g => g.dead);
                scene = load; load = -1;
                scenes[scene]();
            }
            foreach (var r in Live<Rigidbody2D>()) r.transform.position += (Vector3)(r.velocity * Time.deltaTime);
            var cs = Live<CircleCollider2D>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    CircleCollider2D a = cs[i], b = cs[j];
                    float dx = a.transform.position.x - b.transform.position.x, dy = a.transform.position.y - b.transform.position.y, r = a.radius + b.radius;
                    // Unlike Unity, triggers here need no Rigidbody2D or isTrigger flag, and only
                    // circle colliders are tested. OnTriggerEnter2D fires once per overlap, on the
                    // frame the pair is first added to contacts.
                    if (a.gameObject == b.gameObject || ignore.Contains((a.gameObject.layer, b.gameObject.layer)) || dx * dx + dy * dy >= r * r) contacts.Remove((a, b));
                    else if (contacts.Add((a, b))) { Touch(a, b); Touch(b, a); }
                }
            var bs = Live<MonoBehaviour>();
            foreach (var b in bs.Where(b => !b.started && b.born < frames))
            {
                b.started = true;
                if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
            }
            foreach (var b in bs.Where(b => b.started)) Call(b, "Update");
            foreach (var c in routines.ToList()) c.Step();
            routines.RemoveAll(c => c.done);
            time += Time.deltaTime; frames++;
            Sweep();
            Input.was = Input.Fire1;
        }

        // Carries out the destroys that are due.
        static void Sweep()
        {
            foreach (var d in doomed.Where(d => d.at <= time).ToList()) { doomed.Remove(d); d.g.dead = true; objects.Remove(d.g); }
        }

        static void Touch(Collider2D c, Collider2D other)
        {
            foreach (var b in c.gameObject.comps.ToList()) Call(b, "OnTriggerEnter2D", other);
        }

        internal static List<T> Live<T>() => objects.SelectMany(g => g.comps).OfType<T>().ToList();

        internal static object Call(Component c, string method, params object[] args) =>
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);
    }

    public class Object
    {
        public string name;
        internal virtual bool Alive => true;
        public static implicit operator bool(Object o) => o is not null && o.Alive;

        // A copy of the original's components and their field values, live in the scene at position.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var g = new GameObject(original.name + "(Clone)") { layer = original.layer };
            g.transform.position = position;
            // Unity also clones the children and deep-copies the hierarchy. Here only the
            // components are copied, each shallowly, the Transform is skipped, and the rotation
            // argument is ignored.
            foreach (var c in original.comps.Skip(1)) g.Add((Component)c.MemberwiseClone());
            return g;
        }

        public static void Destroy(GameObject obj, float t = 0f) => Engine.doomed.Add((obj, Engine.time + t));
        public static void DontDestroyOnLoad(GameObject obj) => obj.keep = true;
        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) => Engine.Live<Object>().Where(type.IsInstanceOfType).ToArray();
    }

    public class ScriptableObject : Object { }
    public class AudioClip : Object { }
    public class Material : Object { public Vector2 mainTextureOffset; }

    public class GameObject : Object
    {
        public int layer;
        public Transform transform;
        internal bool dead, keep, live;
        internal List<Component> comps = new();

        // An asset (a prefab or its parts) stays out of the scene until Instantiate copies it in.
        public GameObject(string name = "GameObject", bool asset = false)
        {
            this.name = name;
            live = !asset;
            if (live) Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        internal override bool Alive => !dead;
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

        internal Component Add(Component c)
        {
            c.gameObject = this;
            comps.Add(c);
            if (c is MonoBehaviour b) b.born = Engine.frames;
            if (live) Engine.Call(c, "Awake");
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        internal override bool Alive => gameObject;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 position;
        readonly List<Transform> children = new();
        /// <summary>
        /// Unity also detaches the child from its old parent and keeps its world position. Here the
        /// child is only added to the new parent's list.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);
        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        internal int born;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this, last = -1 };
            Engine.routines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal int last;
        object wait;
        double until;

        // Runs to the next yield once a frame, when what it waits for is over.
        internal void Step()
        {
            if (!owner) done = true;
            if (done || last == Engine.frames || wait is Coroutine c && !c.done || Engine.time < until) return;
            last = Engine.frames;
            if (!routine.MoveNext()) { done = true; return; }
            wait = routine.Current;
            until = wait is WaitForSeconds w ? Engine.time + w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Rigidbody2D : Component { public Vector2 velocity; }
    public class Collider2D : Component { }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
    public class Renderer : Component { public Material material = new(); }

    public class Camera : Component
    {
        public float orthographicSize = 5f, aspect = 1f;
        /// <summary>
        /// Unity returns the first enabled camera tagged MainCamera. Here it returns any live
        /// camera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        public Vector3 ViewportToWorldPoint(Vector3 v) => transform.position +
            new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, v.z);
    }

    public class AudioSource : Component
    {
        // The speaker: a line for each sound played.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Console.WriteLine($"sound {clip.name} {volume}");
    }

    // Axis values and Fire1 come from the host; a button is down or up in the one frame it changes.
    public static class Input
    {
        public static float Horizontal, Vertical;
        public static bool Fire1;
        internal static bool was;
        /// <summary>
        /// Unity throws for an axis that is not set up and smooths the value. Here any name other
        /// than "Horizontal" returns Vertical, unsmoothed.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Horizontal" ? Horizontal : Vertical;
        public static bool GetButtonDown(string button) => Fire1 && !was;
        public static bool GetButtonUp(string button) => !Fire1 && was;
    }

    /// <summary>
    /// Unity's deltaTime varies from frame to frame. Here it is fixed at 1/60, which makes runs
    /// repeatable.
    /// </summary>
    public static class Time { public static float deltaTime = 1 / 60f; }
    public static class Application { public static void Quit() => Engine.quit = true; }
    public static class Mathf { public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v; }

    public static class Random
    {
        internal static System.Random r;
        public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
    }

    public static class Physics2D
    {
        public static void IgnoreLayerCollision(int a, int b) { Engine.ignore.Add((a, b)); Engine.ignore.Add((b, a)); }
    }

    public struct Quaternion { public static Quaternion identity; }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float f) => new(a.x * f, a.y * f);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistance)
        {
            float dx = target.x - current.x, dy = target.y - current.y, d = MathF.Sqrt(dx * dx + dy * dy);
            return d <= maxDistance ? target : new(current.x + dx / d * maxDistance, current.y + dy / d * maxDistance);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static readonly Vector3 zero = new(0, 0), right = new(1, 0), up = new(0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => (x, y, z).GetHashCode();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { public static void LoadScene(int index) => Engine.load = index; }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component { public string text; }
}
