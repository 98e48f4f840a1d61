// Stand-in for UnityEngine's services (Debug, PlayerPrefs, Application, Screen, Input, SystemInfo, Camera, WWW, Gizmos, GUI): plain, no device and no renderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Not Unity API: where log lines go; the start program prints them.</summary>
        public static Action<LogType, string> Handler = (type, message) => Console.WriteLine(message);

        public static void Log(object message) => Handler(LogType.Log, Text(message));
        public static void LogWarning(object message) => Handler(LogType.Warning, Text(message));
        /// <summary>
        /// The context argument is dropped, whereas Unity uses it to point at the object in the
        /// editor.
        /// </summary>
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Handler(LogType.Error, Text(message));
        public static void LogException(Exception exception) => Handler(LogType.Exception, exception.ToString());
        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
                    {
                        var kind = p.Key[0]; var key = p.Key.Substring(2);
                        values[key] = kind == 'i' ? p.Value.GetInt32() : kind == 'f' ? p.Value.GetSingle() : (object)p.Value.GetString();
                    }
                return values;
            }
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        internal static void Reload() => values = null;
        /// <summary>
        /// Each Set writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or until the application quits.
        /// </summary>
        private static void Set(string key, object value) { Values[key] = value; Save(); }

        public static void Save()
        {
            if (values == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var dict = values.ToDictionary(p => (p.Value is int ? "i:" : p.Value is float ? "f:" : "s:") + p.Key, p => p.Value);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(dict));
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        private static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin");
        /// <summary>Settable here (not in Unity) so the start program picks the data folder.</summary>
        public static string persistentDataPath { get => dataPath; set => dataPath = value; }
        /// <summary>
        /// This is a fixed, settable default, unlike Unity, where platform is read-only and reports
        /// the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Not Unity API: the pages the game asked the phone to open.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        /// <summary>
        /// Nothing is opened here; the URL is only recorded and logged, unlike Unity, which hands
        /// it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("[OpenURL] " + url); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, settable sizes, unlike Unity, where width and height are read-only and
        /// give the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "standin-device-0001";
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        private static bool held, pendingHeld;
        private static int downFrame = -1, upFrame = -1;
        private static Vector2 pointer, pendingPointer, lastPointer;
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static Touch[] touchArray = new Touch[0];

        /// <summary>Not Unity API: the start program's finger on the screen, applied at the next frame.</summary>
        public static void SetPointer(bool down, Vector2 position) { pendingHeld = down; pendingPointer = position; }
        /// <summary>Not Unity API: a key pressed for one frame, from the next frame.</summary>
        public static void PressKey(KeyCode key) => pendingKeys.Add(key);

        internal static void Reset() { held = pendingHeld = false; downFrame = upFrame = -1; keysDown.Clear(); pendingKeys.Clear(); touchArray = new Touch[0]; }

        internal static void BeginFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            lastPointer = pointer;
            pointer = pendingPointer;
            if (pendingHeld != held)
            {
                held = pendingHeld;
                if (held) { downFrame = Time.frameCount; lastPointer = pointer; }
                else upFrame = Time.frameCount;
            }
            if (held || upFrame == Time.frameCount)
            {
                var phase = downFrame == Time.frameCount ? TouchPhase.Began : !held ? TouchPhase.Ended : pointer == lastPointer ? TouchPhase.Stationary : TouchPhase.Moved;
                touchArray = new[] { new Touch { fingerId = 0, position = pointer, deltaPosition = pointer - lastPointer, phase = phase } };
            }
            else touchArray = new Touch[0];
        }

        public static Vector3 mousePosition => new Vector3(pointer.x, pointer.y, 0f);
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && downFrame == Time.frameCount;
        public static int touchCount => touchArray.Length;
        public static Touch[] touches => (Touch[])touchArray.Clone();
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Axes always read 0 here, unlike Unity, which reads them from the input settings.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.enabled);
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float aspect => (rect.width * Screen.width) / (rect.height * Screen.height);
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// This draws nothing, because there is no renderer.
        /// </summary>
        public void Render() { }

        /// <summary>
        /// This always uses an orthographic projection from orthographicSize, unlike Unity, where a
        /// camera in perspective mode (the default) projects with its field of view.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            return new Vector3(local.x / (2f * halfW) + 0.5f, local.y / (2f * halfH) + 0.5f, local.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) => new RenderTexture(width, height, depthBuffer);
        public static void ReleaseTemporary(RenderTexture temp) { }
        public static RenderTexture active { get; set; }
        public void MarkRestoreExpected() { }
    }

    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        internal HttpContent Content => new FormUrlEncodedContent(fields);
    }

    /// <summary>Makes its request at once (real HTTP), so it is done before the next frame.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string url { get; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public override bool keepWaiting => false;

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            try
            {
                if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                    throw new HttpRequestException("malformed URL");
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri) { Content = form?.Content };
                using var response = client.Send(request);
                bytes = response.Content.ReadAsByteArrayAsync().Result;
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception ex)
            {
                error = ex is AggregateException ae ? ae.InnerException?.Message : ex.Message;
                if (string.IsNullOrEmpty(error)) error = "request failed";
            }
        }

        public static string EscapeURL(string s, Encoding e) => System.Web.HttpUtility.UrlEncode(s, e);
        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);
        public void Dispose() { }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    /// <summary>No renderer here: a capture writes a blank placeholder image to the path.</summary>
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) => File.WriteAllBytes(filename, new Texture2D(2, 2).EncodeToPNG());
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GUI
    {
        /// <summary>
        /// This always returns false because no click ever reaches these controls, unlike Unity,
        /// where Button returns true in the frame it is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
    }

    public static class GUILayout
    {
        /// <summary>
        /// GUILayout behaves the same way: buttons never report a click and labels draw nothing.
        /// </summary>
        public static bool Button(string text, params object[] options) => false;
        public static void Label(string text, params object[] options) { }
        public static void BeginHorizontal(params object[] options) { }
        public static void EndHorizontal() { }
    }
}
