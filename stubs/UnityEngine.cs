// Stand-in for the Unity engine: not Unity, only the members that the game scripts call, plus Engine,
// the host's side (build a scene, play a frame). Nothing is drawn or played; physics is circles only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Only GameObjects can be passed here: a component fails the cast, whereas Unity's Destroy
        /// removes just that component. As in Unity, the removal waits until the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) { Engine.doomed.Add((GameObject)obj); }

        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).kept = true; }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// Unlike Unity, which runs Awake inside AddComponent on an active object, this stub wakes
        /// the new behaviour later, in the next Engine.Load or Engine.Frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>Calls the named method on each behaviour that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no behaviour has is skipped silently; Unity's default options log an
            // error for a message with no receiver.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.timers.Add(new Engine.Timer { behaviour = this, method = methodName, left = time, rate = repeatRate });
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            eulerAngles = new Vector3(eulerAngles.x + xAngle, eulerAngles.y + yAngle, eulerAngles.z + zAngle);
        }

        /// <summary>Moves along the object's own axes, turned by its z angle.</summary>
        public void Translate(Vector3 translation)
        {
            double angle = eulerAngles.z * Math.PI / 180;
            position = new Vector3(position.x + (float)(translation.x * Math.Cos(angle) - translation.y * Math.Sin(angle)),
                position.y + (float)(translation.x * Math.Sin(angle) + translation.y * Math.Cos(angle)), position.z + translation.z);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 operator *(Vector3 v, float d) { return new Vector3(v.x * d, v.y * d, v.z * d); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>The maximum is left out.</summary>
        public static int Range(int minInclusive, int maxExclusive) { return random.Next(minInclusive, maxExclusive); }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape }

    /// <summary>Set by the host before each frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseDown, mouseHeld;
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720, whereas Unity reports the current screen or window height.
        /// </summary>
        public static int height = 720;
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting and returns, so the process keeps running, unlike a built Unity
        /// player, which closes.
        /// </summary>
        public static void Quit() { quitting?.Invoke(); }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    /// <summary>A circle around the object's position; its radius grows with the x scale.</summary>
    public class Collider2D : Component
    {
        public float radius = 0.5f;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    /// <summary>No controller assets here: a bool parameter turning true switches to the state of that name from time 0.</summary>
    public class Animator : Component
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal string state = "";
        internal float time;

        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }

        public void SetBool(string name, bool value)
        {
            if (value && !Equals(parameters.GetValueOrDefault(name), true))
            {
                state = name;
                time = 0;
            }
            parameters[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name = state, normalizedTime = time }; }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        /// <summary>
        /// Holds the seconds since the state was entered, not Unity's fraction of the clip length,
        /// so 1 here is one second.
        /// </summary>
        public float normalizedTime;
        public bool IsName(string name) { return this.name == name; }
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) { return ints.GetValueOrDefault(key, defaultValue); }
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    /// <summary>The host's side: what the Unity player does between the scripts' calls.</summary>
    public static class Engine
    {
        internal class Timer { public MonoBehaviour behaviour; public string method; public float left, rate; }

        public static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>The scene builders by build index, as the host registered them.</summary>
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static int scene = -1;
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly HashSet<GameObject> doomed = new HashSet<GameObject>();
        internal static int? sceneToLoad;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>A fresh start: no objects, scenes, timers, input or saved prefs, time at normal speed.</summary>
        public static void Reset()
        {
            objects.Clear();
            scenes.Clear();
            timers.Clear();
            doomed.Clear();
            touching.Clear();
            PlayerPrefs.ints.Clear();
            Input.keysDown.Clear();
            Input.mouseDown = Input.mouseHeld = false;
            sceneToLoad = null;
            scene = -1;
            Time.timeScale = 1;
        }

        /// <summary>Removes every object not kept by DontDestroyOnLoad, builds the scene anew and wakes it.</summary>
        public static void Load(int index)
        {
            doomed.UnionWith(objects.Where(o => !o.kept));
            RemoveDoomed();
            scene = index;
            if (scenes.TryGetValue(index, out Action build))
            {
                build();
            }
            Awake();
        }

        /// <summary>Plays one frame of dt seconds, on scaled time.</summary>
        public static void Frame(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Awake();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started).ToList())
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours().ToList())
            {
                if (behaviour.gameObject.activeSelf)
                {
                    Call(behaviour, "Update");
                }
            }
            // Physics here runs after Update on the frame's scaled delta, whereas Unity steps 2D
            // physics on its fixed timestep.
            foreach (Rigidbody2D body in Active().Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                body.velocity.y -= 9.81f * body.gravityScale * Time.deltaTime;
                Vector3 position = body.transform.position;
                body.transform.position = new Vector3(position.x + body.velocity.x * Time.deltaTime, position.y + body.velocity.y * Time.deltaTime, position.z);
            }
            Triggers();
            foreach (Timer timer in timers.ToList())
            {
                timer.left -= Time.deltaTime;
                if (timer.left <= 0)
                {
                    Call(timer.behaviour, timer.method);
                    timer.left += timer.rate;
                    if (timer.rate <= 0)
                    {
                        timers.Remove(timer);
                    }
                }
            }
            foreach (Animator animator in Active().Select(o => o.GetComponent<Animator>()).Where(a => a != null))
            {
                animator.time += Time.deltaTime;
            }
            RemoveDoomed();
            if (sceneToLoad.HasValue)
            {
                int index = sceneToLoad.Value;
                sceneToLoad = null;
                Load(index);
            }
        }

        static IEnumerable<GameObject> Active() { return objects.Where(o => o.activeSelf).ToList(); }

        static IEnumerable<MonoBehaviour> Behaviours() { return Active().SelectMany(o => o.components.OfType<MonoBehaviour>()); }

        static void Awake()
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        /// <summary>Calls the behaviour's method of that name, if it has one, with the value or, where it takes none, without.</summary>
        internal static void Call(MonoBehaviour behaviour, string methodName, object value = null)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
        }

        /// <summary>Sends OnTriggerEnter2D to both sides of each pair of circles that began to overlap.</summary>
        static void Triggers()
        {
            // Unlike Unity, any two overlapping colliders count here, with no isTrigger flag or
            // Rigidbody2D needed on either side.
            List<Collider2D> colliders = Active().Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    float dx = a.transform.position.x - b.transform.position.x, dy = a.transform.position.y - b.transform.position.y;
                    float reach = a.radius * Math.Abs(a.transform.localScale.x) + b.radius * Math.Abs(b.transform.localScale.x);
                    if (dx * dx + dy * dy < reach * reach)
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            a.gameObject.SendMessage("OnTriggerEnter2D", b);
                            b.gameObject.SendMessage("OnTriggerEnter2D", a);
                        }
                    }
                }
            }
            touching = now;
        }

        static void RemoveDoomed()
        {
            objects.RemoveAll(doomed.Contains);
            timers.RemoveAll(t => doomed.Contains(t.behaviour.gameObject));
            doomed.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect after the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.sceneToLoad = sceneBuildIndex; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }

    public class Image : Component { public Sprite sprite; }

    public class Scrollbar : Component { public float size; }
}
