// Stand-in for the Unity engine: GUI, input, screen, time, prefs, web request and application.
// GUI draws nothing: it records what each OnGUI drew for the host to show, and its buttons and
// text field act on the tap and the text that the host hands in for the frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1));
        public static readonly List<string> drawn = new List<string>(); // texture names, "labels", [text fields]
        public static Vector2? click; // a tap in screen pixels from the top left
        public static string typed;

        public static void DrawTexture(Rect position, Texture2D image) => drawn.Add(image.name);

        public static void Label(Rect position, string text, GUIStyle style) => drawn.Add("\"" + text + "\"");

        /// <summary>
        /// True in any frame whose tap falls inside. Unity's button reports a click when the mouse
        /// is released over it.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            if (!(click is Vector2 tap))
                return false;
            var x = (tap.x - matrix.position.x) / matrix.scale.x;
            var y = (tap.y - matrix.position.y) / matrix.scale.y;
            return x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
        }

        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            text = (text ?? "") + typed;
            if (text.Length > maxLength)
                text = text.Substring(0, maxLength);
            drawn.Add("[" + text + "]");
            return text;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here. Unity's Screen gives the real display size.
        /// </summary>
        public static int width = 800, height = 1280;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position; // pixels from the bottom left
    }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/30 s here. In Unity it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime = 1f / 30;
        internal static float time;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static float Range(float min, float max) => min + (float) random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Kept in a file, so that they last between runs.
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.json";

        static Dictionary<string, string> Read() => File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
            : new Dictionary<string, string>();

        public static string GetString(string key) => Read().TryGetValue(key, out var value) ? value : "";

        public static int GetInt(string key) => int.TryParse(GetString(key), out var value) ? value : 0;

        public static void SetString(string key, string value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllText(path, JsonSerializer.Serialize(prefs));
        }

        public static void SetInt(string key, int value) => SetString(key, value.ToString());
    }

    // A real HTTP GET (HttpClient follows the http_proxy setting); a coroutine that yields it
    // resumes when it is done.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<string> request;

        public WWW(string url)
        {
            request = client.GetStringAsync(url);
        }

        public bool isDone => request.IsCompleted;
        public string text => request.IsCompletedSuccessfully ? request.Result : "";

        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    public static class Application
    {
        public static int loadedLevel;
        public static string openedURL; // what OpenURL was asked to open, for the host
        public static bool quit; // Quit ends the host's loop

        public static void LoadLevel(int index) => Engine.pendingLevel = index;

        public static void LoadLevel(string name) => LoadLevel(Engine.levels.FindIndex(l => l.name == name));

        public static void OpenURL(string url) => openedURL = url;

        public static void Quit() => quit = true;
    }
}
