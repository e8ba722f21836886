// Stand-in for the Unity player loop (Unity can't be had here): the members only a host needs, to load scenes,
// run frames and set what the phone's sensors, keys, taps and camera give.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static GameObject guiOwner;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Tuple<MonoBehaviour, string, float>> Invokes = new List<Tuple<MonoBehaviour, string, float>>();
        internal static double Time;
        internal static int FrameCount;
        internal static bool Loading;
        internal static string PendingScene;

        public static readonly float DeltaTime = 1f / 30;
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static string PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string StoragePath = Path.Combine(AppContext.BaseDirectory, "storage");
        public static Vector3 Acceleration;
        public static Quaternion Attitude = Quaternion.identity;
        public static KeyCode KeyDown;
        public static string GuiPress;
        public static Color32[] CameraPixels;
        public static int CameraWidth;
        public static int CameraHeight;
        public static bool QuitRequested;
        public static readonly List<string> ActivityCalls = new List<string>();
        public static readonly Dictionary<GameObject, List<string>> GuiLabels = new Dictionary<GameObject, List<string>>();

        public static IEnumerable<GameObject> SceneObjects { get { return Objects; } }

        /// <summary>A scene's builder creates its objects and wires their fields, as the scene file would.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Starts the player afresh with the first scene.</summary>
        public static void Start(string firstScene)
        {
            Unload();
            Time = 0;
            FrameCount = 0;
            PlayerPrefs.ints.Clear();
            Input.gyro.enabled = false;
            Acceleration = Vector3.zero;
            Attitude = Quaternion.identity;
            KeyDown = KeyCode.None;
            GuiPress = null;
            CameraPixels = null;
            QuitRequested = false;
            ActivityCalls.Clear();
            Directory.CreateDirectory(PersistentDataPath);
            Load(firstScene);
        }

        public static void Frame()
        {
            FrameCount++;
            // Every frame advances exactly 1/30 s, while Unity's frame time varies.
            Time += DeltaTime;
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.isActiveAndEnabled && !b.started).ToList())
            {
                behaviour.started = true;
                behaviour.Message("Start");
            }
            Send(behaviours, "Update");
            foreach (MonoBehaviour behaviour in behaviours)
                foreach (Coroutine coroutine in behaviour.coroutines.ToArray())
                    if (coroutine.ready())
                        behaviour.Step(coroutine);
            foreach (Tuple<MonoBehaviour, string, float> invoke in Invokes.Where(i => i.Item3 <= UnityEngine.Time.time).ToList())
            {
                Invokes.Remove(invoke);
                invoke.Item1.Message(invoke.Item2);
            }
            Loom.Update();
            DG.Tweening.ShortcutExtensions.Update(DeltaTime);
            Send(behaviours, "LateUpdate");
            // Nothing is drawn; enabled cameras, in order of depth, only pass OnPreRender and
            // OnPostRender to their behaviours.
            foreach (Camera camera in Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToList())
            {
                List<MonoBehaviour> onCamera = camera.gameObject.components.OfType<MonoBehaviour>().ToList();
                Send(onCamera, "OnPreRender");
                Send(onCamera, "OnPostRender");
            }
            GuiLabels.Clear();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                guiOwner = behaviour.gameObject;
                if (behaviour.isActiveAndEnabled)
                    behaviour.Message("OnGUI");
            }
            guiOwner = null;
            GuiPress = null;
            KeyDown = KeyCode.None;
            if (PendingScene != null)
                Load(PendingScene);
        }

        internal static void Label(string text)
        {
            if (!GuiLabels.ContainsKey(guiOwner))
                GuiLabels[guiOwner] = new List<string>();
            GuiLabels[guiOwner].Add(text);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        private static void Send(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours)
                if (behaviour.isActiveAndEnabled)
                    behaviour.Message(message);
        }

        private static void Unload()
        {
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours)
                behaviour.Disable();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.awoken))
                behaviour.Message("OnDestroy");
            Objects.Clear();
            Invokes.Clear();
            DG.Tweening.ShortcutExtensions.tweens.Clear();
        }

        private static void Load(string name)
        {
            Unload();
            PendingScene = null;
            Loading = true;
            scenes[name]();
            Loading = false;
            foreach (GameObject gameObject in Objects.ToList())
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (behaviour.isActiveAndEnabled)
                        behaviour.Enable();
        }
    }
}
