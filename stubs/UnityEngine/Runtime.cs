// Stand-in for the Unity engine, written from this game's calls: time, input, levels,
// resources, screen, log, random numbers and layer names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>60 frames a second; fixed steps of 0.02 s on the scaled clock.</summary>
    public static class Time
    {
        const double FRAME = 1.0 / 60.0;
        internal static double timeD, fixedTimeD, realD;
        internal static bool inFixedStep;
        static float scale = 1f;

        public static float timeScale { get { return scale; } set { scale = value; } }
        public static float time { get { return (float)timeD; } }
        public static float fixedTime { get { return (float)fixedTimeD; } }
        public static float realtimeSinceStartup { get { return (float)realD; } }
        /// <summary>
        /// Fixed at 0.02 and read-only, unlike Unity, where fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float unscaledDeltaTime { get { return (float)FRAME; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : (float)(FRAME * scale); } }

        internal static void Advance()
        {
            realD += FRAME;
            timeD += FRAME * scale;
        }
    }

    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>(), previous = new HashSet<string>(), current = new HashSet<string>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool multiTouchEnabled { get; set; }

        internal static void Advance()
        {
            previous = current;
            current = new HashSet<string>(held);
        }

        public static bool GetButton(string name) { return current.Contains(name); }
        public static bool GetButtonDown(string name) { return current.Contains(name) && !previous.Contains(name); }
        public static bool GetButtonUp(string name) { return !current.Contains(name) && previous.Contains(name); }
        public static float GetAxisRaw(string name)
        {
            float v;
            // An unknown axis gives 0 here, while Unity throws for an axis not set up in its input
            // settings.
            return axes.TryGetValue(name, out v) ? v : 0f;
        }
    }

    public static class Application
    {
        public static void LoadLevelAdditive(string name) { Engine.RequestLevel(true, name); }
        public static void UnloadLevel(string name) { Engine.RequestLevel(false, name); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object[] found = Engine.LoadAssets(path);
            return found.Length > 0 ? found[0] : null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.LoadAssets(path))
                if (o is T t) list.Add(t);
            return list.ToArray();
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    /// <summary>Seeded, so that runs repeat.</summary>
    public static class Random
    {
        static System.Random rng = new System.Random(0);
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>
        /// Never returns max, since NextDouble stays below 1; Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        public static float RandomRange(float min, float max) { return Range(min, max); }
    }

    public static class LayerMask
    {
        internal static string[] names = new string[0];
        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }
}
