// Stand-in for the rest of the game engine's API that the scripts call: time, logging, IMGUI, camera,
// physics (one ground plane at y = 0), animator, textures and assets. No rendering happens here.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static readonly object gate = new object();

        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (gate)
            {
                Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
                Application.RaiseLog(text, type);
            }
        }
    }

    public enum SystemLanguage { English, Russian, Turkish, Unknown }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Always English here, whatever the machine is set to; the engine reports the device's
        /// language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        internal static void RaiseLog(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public enum TextAnchor { UpperLeft, MiddleCenter, LowerRight }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUISkin { public GUIStyle button = new GUIStyle(); }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();

        /// <summary>True when a queued click names this label (newlines read as spaces).</summary>
        public static bool Button(Rect position, string text)
        {
            return EngineHost.clicks.Remove(text.Replace("\n", " "));
        }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
    }

    public class Rigidbody : Component { public bool isKinematic; }

    public struct RaycastHit { public float distance; }

    public static class Physics
    {
        /// <summary>Casts against the one ground plane, y = 0.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            if (origin.y < 0 || d.y >= 0) return false;
            hitInfo.distance = origin.y / -d.y;
            return hitInfo.distance <= maxDistance;
        }
    }

    public class Collision { public GameObject gameObject; }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public bool isInitialized { get; set; } = true;
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out bool v) && v; }
        /// <summary>
        /// The trigger stays true until SetBool clears it, since no state machine runs here; in the
        /// engine, a transition that uses a trigger resets it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
    }

    public class Sprite : Object { }
    public class Texture : Object { }
    public class Material : Object { }
    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture2D : Texture
    {
        readonly int width, height;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        // The screen is never drawn here, so what is read is blank.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        /// <summary>
        /// Always a PNG of blank rows, three bytes per pixel, at the texture's size, whatever the
        /// format; the engine encodes the texture's real pixels and keeps alpha for RGBA32.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            Put(header, 0, width);
            Put(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row);
            }
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[12 + data.Length];
            Put(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            Put(b, 8 + data.Length, (int)~crc);
            s.Write(b);
        }
    }

    public static class RenderSettings { public static Material skybox; }

    public static class DynamicGI
    {
        /// <summary>The skybox that the environment lighting was last computed from.</summary>
        public static Material environment;
        public static void UpdateEnvironment() { environment = RenderSettings.skybox; }
    }

    public static class Resources
    {
        /// <summary>Every loaded object of the type, inactive ones too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : class
        {
            // Only the scene list is searched, so a GameObject handed to EngineHost.Prefab and its
            // components are not found, unlike the engine, which also returns prefabs and other
            // loaded assets.
            return EngineHost.objects.SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class WWWForm
    {
        public readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        /// <summary>
        /// The file name is dropped here; the engine's form sends it with the part in the upload
        /// body.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { files[fieldName] = contents; }
    }

    public class WaitForEndOfFrame { }
}
