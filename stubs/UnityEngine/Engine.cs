// Stand-in for the Unity engine, not the engine itself: time, input, saved preferences, assets,
// the camera and the screen. Nothing is drawn or heard: drawing and playing are recorded so that
// the host can print them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    public enum KeyCode
    {
        Delete,
        Insert
    }

    // Set by the host: a press, a release and a key last one frame; the button stays held between.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool pressed, held, released;
        public static KeyCode? key;

        public static bool GetMouseButtonDown(int button) => pressed;
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonUp(int button) => released;
        public static bool GetKeyDown(KeyCode code) => key == code;

        internal static void Clear()
        {
            pressed = released = false;
            key = null;
        }
    }

    // Kept in a text file in the current folder, read at first use, written by Save.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(line => line.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key) => Values.TryGetValue(key, out string v) ? int.Parse(v) : 0;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();
        public static void Save() => File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
    }

    // What the host registered under the path, else null.
    public static class Resources
    {
        public static Object Load(string path) => Loop.Assets.TryGetValue(path, out Object asset) ? asset : null;
        public static Object Load(string path, Type type) => Load(path) is Object asset && type.IsInstanceOfType(asset) ? asset : null;
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture2D image) => Loop.Drawn.Add((position, image));
    }

    // Orthographic, looking along +z; screen pixels start at the bottom left.
    public class Camera : Component
    {
        public float orthographicSize = 5;

        float Unit => 2 * orthographicSize / Screen.height;

        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(transform.position + new Vector3((pos.x - Screen.width / 2f) * Unit, (pos.y - Screen.height / 2f) * Unit, 0), Vector3.forward);

        public Vector3 WorldToScreenPoint(Vector3 pos)
        {
            Vector3 d = pos - transform.position;
            return new Vector3(d.x / Unit + Screen.width / 2f, d.y / Unit + Screen.height / 2f, d.z);
        }
    }
}
