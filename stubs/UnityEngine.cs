// A stand-in for the Unity engine: only the members that the game and its start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        /// <summary>
        /// Here only null converts to false, unlike Unity, where a destroyed object also converts
        /// to false.
        /// </summary>
        public static implicit operator bool(Object o) { return o != null; }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        public Transform transform { get; } = new Transform();
        /// <summary>
        /// A new GameObject starts inactive in this stub, unlike Unity, where it starts active, so
        /// a menu reads as shown only after SetActive(true).
        /// </summary>
        public bool activeSelf { get; private set; }
        public void SetActive(bool value) { activeSelf = value; }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components)
            {
                c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, value == null ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform { public Vector3 eulerAngles; }

    public class MonoBehaviour : Component
    {
        readonly Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float>();
        readonly List<(string name, float due)> invokes = new List<(string, float)>();
        public void StartCoroutine(IEnumerator routine) { Step(routine); }
        public void StopAllCoroutines() { routines.Clear(); }
        public void Invoke(string methodName, float time) { invokes.Add((methodName, Time.time + time)); }

        // Runs to the next yield: WaitForSeconds waits that long, anything else a frame.
        void Step(IEnumerator routine)
        {
            if (routine.MoveNext()) routines[routine] = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f);
            else routines.Remove(routine);
        }

        public void RunFrame()
        {
            foreach (var routine in routines.Where(r => r.Value <= Time.time).Select(r => r.Key).ToList())
            {
                Step(routine);
            }
            foreach (var invoke in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                gameObject.SendMessage(invoke.name);
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        /// <summary>
        /// AddForce here ignores mass and changes velocity at once, and nothing applies gravity or
        /// moves the body, unlike Unity's simulated Rigidbody2D.
        /// </summary>
        public void AddForce(Vector2 force) { velocity = velocity + force * Time.fixedDeltaTime; }
        public void AddTorque(float torque) { angularVelocity += torque * Time.fixedDeltaTime; }
        // No colliders: resting up and down means on the floor.
        public bool IsTouchingLayers() { return velocity.y == 0f; }
    }

    public class AudioClip : Object { }
    public class AudioSource : Component { public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + clip.name); } }
    public static class Time { public static float time, fixedDeltaTime, maximumDeltaTime; }

    public static class Input
    {
        public static Vector3 mousePosition;
        // Set by the start for a frame.
        public static bool buttonDown, buttonUp;
        public static bool GetMouseButtonDown(int button) { return button == 0 && buttonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && buttonUp; }
    }

    public static class Screen { public static int height = 1920; }
    public static class Mathf { public static float Sqrt(float f) { return (float)Math.Sqrt(f); } }

    public struct Vector2
    {
        public float x, y;
        public static readonly Vector2 up = new Vector2(0f, 1f), zero;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator *(Vector2 v, float d) { return new Vector2(v.x * d, v.y * d); }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
    }

    public struct Vector3 { public float y, z; }
    public static class Physics2D { public static Vector2 gravity; }
    public class Collision2D { }
    public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out int value) ? value : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void Save() { }
    }

    public static class Debug { public static void LogWarning(object message) { Console.WriteLine(message); } }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }

    public static class SceneManager
    {
        static int active;
        // Set by the start.
        public static Action<int> loader;
        public static Scene GetActiveScene() { return new Scene { buildIndex = active }; }
        /// <summary>
        /// LoadScene here rebuilds the scene at once through loader, unlike Unity, which finishes
        /// the load in the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { active = sceneBuildIndex; loader(sceneBuildIndex); }
    }
}
