// Stand-in for the Unity engine (not Unity's code): the engine's components and services the
// scripts call. Nothing is drawn or played; PlayerPrefs, Resources and JsonUtility do their work.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material own_material;

        /// <summary>
        /// Each renderer makes its own material on first use, so a clone painted before it is
        /// used never paints the original.
        /// </summary>
        public Material material
        {
            get { return own_material ?? (own_material = new Material()); }
        }
    }

    public class Camera : Component
    {
        /// <summary>
        /// The first active camera in the scene.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public class Projector : Component
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// No sound is played here.
    /// </summary>
    public class AudioSource : Component
    {
        public bool enabled = true;
        public AudioClip clip;

        public void Play()
        {
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/NAME.txt beside the program as a TextAsset; null when there is none.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Fills the public fields of an object made without running its constructor.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            T obj = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            JsonConvert.PopulateObject(json, obj);
            return obj;
        }
    }

    /// <summary>
    /// Keys kept in a JSON file: the path in the environment variable PLAYER_PREFS, else
    /// PlayerPrefs.json in the working folder. Save writes the file.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> keys;

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYER_PREFS");
                return string.IsNullOrEmpty(path) ? "PlayerPrefs.json" : path;
            }
        }

        static Dictionary<string, string> Keys
        {
            get
            {
                if (keys == null)
                {
                    keys = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return keys;
            }
        }

        public static bool HasKey(string key)
        {
            return Keys.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return HasKey(key) ? int.Parse(Keys[key]) : 0;
        }

        public static void SetInt(string key, int value)
        {
            Keys[key] = value.ToString();
        }

        public static string GetString(string key)
        {
            return HasKey(key) ? Keys[key] : "";
        }

        public static void SetString(string key, string value)
        {
            Keys[key] = value;
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Keys, Formatting.Indented));
        }
    }
}
