// Stand-in for the engine's small parts: Time, the coroutine yield instructions, PlayerPrefs (kept
// in memory for the process), Debug (to standard output), Application, Animator.StringToHash,
// AudioSource, AndroidJavaClass (it logs the call and does nothing else), Sprite,
// MaterialPropertyBlock and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = Engine.frameStep;
        public static float timeScale = 1f;
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int yieldFrame;
        internal float resumeAt;
        internal bool stopped;
        internal bool done;
    }

    /// <summary>
    /// Waits in scaled time, so a time scale of 0 holds it.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;

        public override bool keepWaiting => !predicate();
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// Set by the host: the phone's connection. None until the host says otherwise.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// A stable string hash (FNV-1a), the same in every run.
        /// </summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char ch in name ?? string.Empty)
            {
                hash = (hash ^ ch) * 16777619;
            }
            return (int)hash;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>
    /// The phone's side of the game: logs the class and method and does nothing else.
    /// </summary>
    public class AndroidJavaClass
    {
        private readonly string className;

        public AndroidJavaClass(string className) => this.className = className;

        public void CallStatic(string methodName, params object[] args) => Debug.Log("AndroidJavaClass " + className + "." + methodName);
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public sealed class MaterialPropertyBlock
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
    }
}
