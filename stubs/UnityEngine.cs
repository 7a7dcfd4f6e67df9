// Stand-in for the Unity engine (UnityEngine), not Unity itself: only the members that the game's scripts call,
// plus Player, the host's side that plays Unity's player loop (frames, contacts, the active scene's objects).
// It draws nothing and simulates no physics: the host hands in the contacts. Game Center (Social) prints only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public virtual string name { get; set; }
        internal bool destroyed;

        // as in Unity, a destroyed object equals null
        static bool Gone(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Gone(a) && Gone(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            var prefab = (GameObject)original;
            var copy = new GameObject(prefab.name) { tag = prefab.tag };
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            copy.transform.localScale = prefab.transform.localScale;
            foreach (var c in prefab.components) copy.components.Add(c.CopyFor(copy));
            Player.objects.Add(copy);
            copy.Wake();
            return copy;
        }

        // the object goes at the end of the frame
        public static void Destroy(Object obj) {
            if (obj != null) Player.doomed.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();
        internal bool awake, kept;

        public GameObject(string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) {
            var path = name.Split('/');
            return Player.objects.FirstOrDefault(o => o.activeInHierarchy && o.Is(path, path.Length - 1));
        }

        bool Is(string[] path, int i) => name == path[i] && (i == 0 || transform.parent != null && transform.parent.gameObject.Is(path, i - 1));

        public T AddComponent<T>() where T : Component, new() {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) {
            bool wasActive = activeSelf;
            activeSelf = value;
            if (value && !wasActive) {
                if (awake) Send("OnEnable");
                else if (Player.running) Wake();
            }
        }

        internal void Wake() {
            awake = true;
            Send("Awake");
            Send("OnEnable");
        }

        internal void Send(string message, params object[] args) {
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) {
                if (b.enabled) b.Send(message, args);
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Instantiate copies a component with its field values
        internal virtual Component CopyFor(GameObject owner) {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        class Routine {
            public IEnumerator body;
            public float wait;
        }

        internal bool started;
        List<Routine> routines = new List<Routine>();

        internal override Component CopyFor(GameObject owner) {
            var copy = (MonoBehaviour)base.CopyFor(owner);
            copy.routines = new List<Routine>();
            return copy;
        }

        // Unity calls its messages by name, private ones too
        internal void Send(string message, params object[] args) {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        public void StartCoroutine(IEnumerator routine) {
            var r = new Routine { body = routine };
            routines.Add(r);
            Step(r);
        }

        public void StopAllCoroutines() => routines.Clear();

        void Step(Routine r) {
            if (r.body.MoveNext()) r.wait += (r.body.Current as WaitForSeconds)?.seconds ?? 0;
            else routines.Remove(r);
        }

        internal void RunCoroutines() {
            foreach (var r in routines.ToList()) {
                if (routines.Contains(r) && (r.wait -= Time.deltaTime) <= 0) Step(r);
            }
        }
    }

    public class Transform : Component {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        // the local y axis, turned by the rotation
        public Vector3 up {
            get {
                var q = localRotation;
                return new Vector3(2 * (q.x * q.y - q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z), 2 * (q.y * q.z + q.w * q.x));
            }
        }
    }

    public class RectTransform : Transform { }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    public struct Color32 {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => $"({r},{g},{b})";
    }

    public enum ForceMode2D { Force, Impulse }

    // no simulation: a force goes straight into the velocity (mass 1, one fixed step of 0.02 s for a plain force)
    public class Rigidbody2D : Component {
        public Vector3 velocity;
        public float angularVelocity;

        public void AddForce(Vector3 force, ForceMode2D mode = ForceMode2D.Force) {
            velocity += mode == ForceMode2D.Impulse ? force : force * 0.02f;
        }

        public void AddTorque(float torque) => angularVelocity += torque * 0.02f;
    }

    public class Collider2D : Behaviour {
        public bool isTrigger;
    }

    public class Collision2D {
        public Collider2D collider;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour {
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
            Console.WriteLine("sound: " + name);
        }

        public void Stop() => isPlaying = false;
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Random {
        static readonly System.Random source = new System.Random();
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
        public static int Range(int min, int max) => source.Next(min, max);
    }

    // kept in memory for the run
    public static class PlayerPrefs {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => values.GetValueOrDefault(key) is int i ? i : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static float GetFloat(string key) => values.GetValueOrDefault(key) is float f ? f : 0;
        public static string GetString(string key) => values.GetValueOrDefault(key) as string ?? "";
        public static void SetString(string key, string value) => values[key] = value;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public enum TouchPhase { Began, Ended, Canceled }

    public struct Touch {
        public TouchPhase phase;
    }

    public static class Input {
        public static Touch[] touches = new Touch[0];
    }

    public static class Application {
        public static bool isEditor => false;
    }

    // Game Center: no sign-in, no server
    public static class Social {
        public static void ReportScore(long score, string board, Action<bool> callback) {
            Console.WriteLine($"leaderboard {board}: score {score} reported");
            callback(true);
        }

        public static void ShowLeaderboardUI() => Console.WriteLine("leaderboard opened");
    }

    // The host's side: runs frames of 0.02 s of game time, hands in contacts and builds each scene that loads.
    public static class Player {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static Action<string> buildScene;
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static bool running;

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().Where(o => !o.destroyed && o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()).Where(b => b.enabled);

        public static void Frame() {
            foreach (var o in objects.ToList()) {
                if (!o.awake && o.activeInHierarchy) o.Wake();
            }
            running = true;
            foreach (var b in Behaviours()) {
                if (!b.started) {
                    b.started = true;
                    b.Send("Start");
                }
            }
            Time.deltaTime = 0.02f * Time.timeScale;
            if (Time.timeScale > 0) {
                foreach (var b in Behaviours()) b.Send("FixedUpdate");
            }
            foreach (var b in Behaviours()) b.Send("Update");
            foreach (var b in Behaviours()) b.RunCoroutines();
            EndFrame();
        }

        static void EndFrame() {
            foreach (var o in doomed) {
                o.destroyed = true;
                objects.Remove(o);
            }
            doomed.Clear();
        }

        // as physics would: triggers when either collider is one, a collision otherwise
        public static void Contact(GameObject a, GameObject b) {
            Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
            if (ca.isTrigger || cb.isTrigger) {
                a.Send("OnTriggerEnter2D", cb);
                b.Send("OnTriggerEnter2D", ca);
            } else {
                a.Send("OnCollisionEnter2D", new Collision2D { collider = cb });
                b.Send("OnCollisionEnter2D", new Collision2D { collider = ca });
            }
            EndFrame();
        }

        internal static void Load(string sceneName) {
            doomed.AddRange(objects.Where(o => !o.kept));
            EndFrame();
            running = false;
            buildScene?.Invoke(sceneName);
        }
    }
}
