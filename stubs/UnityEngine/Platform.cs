// Stand-in for the Unity engine: time, platform, screen, input and the console. The host sets the
// platform, the screen width, the Horizontal axis and the touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The frame's seconds times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
        public static int targetFrameRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        private static Touch[] s_touches = new Touch[0];

        /// <summary>
        /// An axis that was never set gives 0 here, unlike Unity, which throws for an axis not
        /// defined in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => s_axes.TryGetValue(axisName, out float v) ? v : 0;
        public static int touchCount => s_touches.Length;
        public static Touch GetTouch(int index) => s_touches[index];

        public static void SetAxis(string axisName, float value) => s_axes[axisName] = value;
        public static void SetTouches(params Touch[] touches) => s_touches = touches;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public static class Handheld
    {
        /// <summary>Nothing vibrates here: one console line.</summary>
        public static void Vibrate() => Console.WriteLine("[vibrate]");
    }
}
