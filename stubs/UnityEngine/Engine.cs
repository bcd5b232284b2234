// Stand-in for the rest of the Unity engine that the scripts call (UnityEngine): time, saved
// prefs (in memory), resources, the application, the log, colours, sprites, animators and audio.
// Plain: no renderer, no animation clips, no sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory and are lost when the process ends, unlike Unity, which saves
        /// them to disk.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>Reads Resources/path.json beside the assembly into the class its "type" names, once.</summary>
        public static Object Load(string path)
        {
            if (!loaded.TryGetValue(path, out Object asset))
            {
                string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json"));
                Type type = Type.GetType(JsonDocument.Parse(json).RootElement.GetProperty("type").GetString());
                asset = loaded[path] = (Object)JsonSerializer.Deserialize(json, type, new JsonSerializerOptions { IncludeFields = true });
            }
            return asset;
        }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static string identifier => "com.example.shooter";
        /// <summary>
        /// Always LinuxPlayer, whatever machine runs it, unlike Unity, which reports the real
        /// platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static event Action quitting;

        // There is no browser: the page is named on the output.
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
        /// <summary>
        /// Only raises quitting and leaves the process running, unlike a Unity player, which quits.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public record struct Color(float r, float g, float b)
    {
        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 1, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public class Sprite : Object { }

    public class ScriptableObject : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Animator : Component
    {
        public string stateName { get; private set; }

        public void Play(string stateName) => this.stateName = stateName;
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
