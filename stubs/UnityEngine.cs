// A plain stand-in for the Unity engine, which no registry serves: only the members that
// src/DiscGenerator.cs calls, written from its calls, and the engine's frame loop (Engine), which
// the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Each key's value is the character that stands for it in Engine.Frame.</summary>
    public enum KeyCode { Space = ' ', F = 'f', I = 'i', M = 'm', R = 'r', S = 's' }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    }

    /// <summary>Rotation is not drawn here, so it holds nothing.</summary>
    public struct Quaternion
    {
        public static Quaternion Euler(Vector2 euler) => new Quaternion();
    }

    public class Transform
    {
        public Vector2 position;
        public Vector2 localScale = new Vector2(1, 1);
        public Transform parent;
    }

    public class Object
    {
        /// <summary>Puts a copy of the original into the scene at the position.</summary>
        public static GameObject Instantiate(GameObject original, Vector2 position, Quaternion rotation)
        {
            GameObject copy = new GameObject();
            copy.transform.localScale = original.transform.localScale;
            copy.transform.position = position;
            Engine.objects.Add(copy);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public Transform transform = new Transform();
    }

    public class Canvas
    {
        public bool enabled = true;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Input
    {
        internal static char down;

        public static bool GetKeyDown(string name) => name == down.ToString();

        public static bool GetKeyDown(KeyCode key) => (char)key == down;
    }

    public class MonoBehaviour : Object
    {
        public Transform transform = new Transform();

        public MonoBehaviour() { Engine.behaviours.Add(this); }

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
    }

    /// <summary>The engine's frame loop.</summary>
    public static class Engine
    {
        /// <summary>The engine's clock, in seconds.</summary>
        public static float time;
        /// <summary>The objects instantiated into the scene.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static bool reload;
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<(IEnumerator routine, float until)> coroutines = new List<(IEnumerator, float)>();
        static Action scene;

        public static bool Running => coroutines.Count > 0;

        /// <summary>Makes scene the active one and builds it, in place of whatever was loaded.</summary>
        public static void Load(Action scene)
        {
            objects.Clear();
            behaviours.Clear();
            started.Clear();
            coroutines.Clear();
            reload = false;
            (Engine.scene = scene)();
        }

        /// <summary>
        /// One frame, step seconds after the last, with key down ('\0' for none): Start once on each
        /// new behaviour, Update on each, then each coroutine whose wait is over goes on to its next
        /// yield; a scene that is asked for loads at the end.
        /// </summary>
        public static void Frame(char key, float step)
        {
            time += step;
            Input.down = key;
            var due = coroutines.FindAll(c => c.until <= time);
            coroutines.RemoveAll(due.Contains);
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (started.Add(behaviour)) { Call(behaviour, "Start"); }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray()) { Call(behaviour, "Update"); }
            due.ForEach(c => Resume(c.routine));
            if (reload) { Load(scene); }
        }

        /// <summary>Runs the coroutine to its next yield, after which it waits that many seconds, or a frame.</summary>
        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add((routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }

        static void Call(MonoBehaviour behaviour, string name) =>
            behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
    }

    namespace SceneManagement
    {
        public struct Scene
        {
            public int buildIndex;
        }

        public static class SceneManager
        {
            public static Scene GetActiveScene() => new Scene();

            /// <summary>There is one scene; it loads anew at the end of the frame.</summary>
            public static void LoadScene(int buildIndex) => Engine.reload = true;
        }
    }
}
