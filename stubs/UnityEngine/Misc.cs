// Stand-in for the Unity engine: assets, sound, animation and particle state, prefs, input, application and waits.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture2D : Object { }
    public class AudioClip : Object { public float length = 1f; }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>Keeps whether it plays: a one-shot plays for its clip's length; Stop ends it.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1f, pitch = 1f;
        float playingUntil = -1f;
        public bool isPlaying { get { return Engine.time < playingUntil; } }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// volumeScale is ignored here, unlike Unity, which scales the clip's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) playingUntil = Math.Max(playingUntil, Engine.time + clip.length);
        }
        public void Stop() { playingUntil = -1f; }
    }

    /// <summary>Plays for its duration (a looping one until Stop).</summary>
    public class ParticleSystem : Behaviour
    {
        public float duration = 1f;
        public bool loop;
        internal bool emitting = true;
        float playingUntil = -1f;
        public bool isPlaying { get { return Engine.time < playingUntil; } }
        public void Play() { playingUntil = loop ? float.MaxValue : Engine.time + duration; }
        public void Stop() { playingUntil = -1f; }
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Empty body in this stub, unlike Unity, which puts the playing clips back to their start.
        /// </summary>
        public void Rewind() { }
    }

    public class Animator : Behaviour
    {
        public string state = "", trigger = "";
        public void Play(string stateName) { state = stateName; }
        /// <summary>
        /// layer and normalizedTime are ignored here, unlike Unity, which starts the state on that
        /// layer at that normalized time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
        public void SetTrigger(string name) { trigger = name; }
        public void Rebind() { trigger = ""; }
    }

    /// <summary>Linear from 0 to 1, as a new curve in the inspector.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public float Evaluate(float t) { return Mathf.Clamp01(t); }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    /// <summary>Kept in memory; when a path is set it is read from that file at once and Save writes it.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        public static string path
        {
            get { return file; }
            set
            {
                file = value;
                values.Clear();
                if (file != null && File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }
        public static void SetInt(string key, int value) { values[key] = value.ToString(); }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }

        public static void Save()
        {
            if (file == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "\t" + Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(file, lines);
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// Only writes the address to the console, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
        /// <summary>Ends the run and writes PlayerPrefs, as the engine does when the application quits.</summary>
        public static void Quit() { Engine.quit = true; PlayerPrefs.Save(); }
    }

    public static class Debug
    {
        public static void Log(object message) { System.Diagnostics.Debug.WriteLine(message); }
    }
}
