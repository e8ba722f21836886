// Stand-in for UnityEngine's player services (Unity, the phone and the Android activity can't be had here):
// time, logs, input, storage, downloads, the camera, GUI and the activity, set and read through EngineHost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum KeyCode { None, A, B, Escape }
    public enum ScreenOrientation { Portrait, LandscapeLeft }
    public enum CameraClearFlags { Skybox, SolidColor, Depth, Nothing }

    public static class Time
    {
        public static float time { get { return (float)EngineHost.Time; } }
        public static float deltaTime { get { return EngineHost.DeltaTime; } }
        /// <summary>
        /// This is game time, advanced 1/30 s per frame, while Unity's realtimeSinceStartup is
        /// wall-clock time that runs whether or not frames do.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        private static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(text);
            Application.Received(text, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return EngineHost.Platform; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }

        internal static void Received(string text, LogType type)
        {
            if (logMessageReceived != null)
                logMessageReceived(text, "", type);
        }

        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public class Gyroscope
    {
        public bool enabled;
        public Quaternion attitude { get { return EngineHost.Attitude; } }
    }

    public static class Input
    {
        public static readonly Gyroscope gyro = new Gyroscope();
        public static Vector3 acceleration { get { return EngineHost.Acceleration; } }

        public static bool GetKeyDown(KeyCode key) { return EngineHost.KeyDown == key; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always true here, while Unity reports whether the device has a gyroscope.
        /// </summary>
        public static bool supportsGyroscope { get { return true; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept in memory only and cleared by EngineHost.Start, while Unity's
        /// PlayerPrefs persist on the device between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value) { ints[key] = value; }
        public static int GetInt(string key, int defaultValue) { return ints.TryGetValue(key, out int value) ? value : defaultValue; }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// <summary>Holds the downloaded bytes; no image is decoded.</summary>
    public class Texture2D : Texture
    {
        public readonly byte[] bytes;

        /// <summary>
        /// width and height stay 0, while a Unity texture from downloaded image data has the
        /// image's size.
        /// </summary>
        public Texture2D(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class WebCamTexture : Texture
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// True on every frame while pixels are set, while Unity's is true only on frames when a
        /// new camera image arrived.
        /// </summary>
        public bool didUpdateThisFrame { get { return isPlaying && EngineHost.CameraPixels != null; } }
        public override int width { get { return EngineHost.CameraWidth; } }
        public override int height { get { return EngineHost.CameraHeight; } }

        public void Play() { isPlaying = true; }

        /// <summary>Rows from the bottom up, as Unity gives them.</summary>
        public Color32[] GetPixels32() { return EngineHost.CameraPixels; }
    }

    public class AssetBundle
    {
        public readonly Object mainAsset;

        /// <summary>
        /// The main asset is an empty GameObject named after the file; nothing is read from the
        /// file, unlike Unity.
        /// </summary>
        internal AssetBundle(string path) { mainAsset = new GameObject(Path.GetFileNameWithoutExtension(path), false, typeof(RectTransform)); }
    }

    /// <summary>Loads at once: plain paths, file:// URLs with the phone's storage mapped, and http:// through HttpClient.</summary>
    public class WWW
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly string url;
        public readonly string error;
        public readonly byte[] bytes;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("http://") || url.StartsWith("https://"))
                {
                    bytes = http.GetByteArrayAsync(url).Result;
                }
                else
                {
                    string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
                    if (path.StartsWith("/storage/emulated/0/"))
                        path = Path.Combine(EngineHost.StoragePath, path.Substring("/storage/emulated/0/".Length));
                    bytes = File.ReadAllBytes(path);
                }
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
            }
        }

        public Texture2D texture { get { return new Texture2D(url, bytes); } }
        public AssetBundle assetBundle { get { return error == null ? new AssetBundle(url) : null; } }
    }

    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            // The call is only recorded in ActivityCalls and printed; nothing reaches Java, unlike
            // Unity's JNI call.
            string call = className + "." + methodName + "(" + string.Join(", ", args) + ")";
            EngineHost.ActivityCalls.Add(call);
            Console.WriteLine(call);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        /// <summary>Only com.unity3d.player.UnityPlayer.currentActivity is there.</summary>
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            // fieldName is ignored, so every field name gives the activity object.
            return (T)new AndroidJavaObject("activity");
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Labels are recorded for the object whose OnGUI draws them; a button is pressed by the host.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style = null) { EngineHost.Label(text); }

        public static bool Button(Rect position, string text)
        {
            EngineHost.Label(text);
            return EngineHost.GuiPress == text;
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// The position is returned unchanged and nothing scrolls, unlike Unity.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
        public static void Label(string text) { EngineHost.Label(text); }
        public static void EndScrollView() { }
    }

    public static class GL
    {
        public static bool invertCulling;

        public static void SetRevertBackfacing(bool revertBackFaces) { invertCulling = revertBackFaces; }
    }

    public class Camera : Behaviour
    {
        private Matrix4x4? projection;
        public float depth;
        public bool orthographic;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float fieldOfView = 60f;
        public float aspect = 640f / 480f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        public Matrix4x4 projectionMatrix
        {
            get { return projection ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
            set { projection = value; }
        }

        /// <summary>The camera looks along its +z; view space, as in GL, looks along -z.</summary>
        private Matrix4x4 cameraToWorldMatrix
        {
            get
            {
                Matrix4x4 flip = Matrix4x4.identity;
                flip.m22 = -1;
                return Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one) * flip;
            }
        }

        /// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = cameraToWorldMatrix.inverse.MultiplyPoint(position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1);
            return new Vector3((clip.x / clip.w + 1) / 2, (clip.y / clip.w + 1) / 2, -view.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 ray = projectionMatrix.inverse.MultiplyPoint(new Vector3(position.x * 2 - 1, position.y * 2 - 1, 1));
            return cameraToWorldMatrix.MultiplyPoint(ray * (position.z / -ray.z));
        }
    }

    public class Mesh
    {
        private Vector3[] points = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])points.Clone(); }
            set { points = (Vector3[])value.Clone(); }
        }

        /// <summary>Nothing is rendered here, so there are no bounds to keep.</summary>
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is replaced at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { EngineHost.PendingScene = sceneName; }
    }
}
