// Stand-in for the Unity engine (not Unity's code): application, settings, input, assets and
// scenes. Nothing is drawn or played; the values are held.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, Android, IPhonePlayer }

    public static class Application
    {
        static string mDataPath;

        /// <summary>
        /// This is always true, and platform is always WindowsEditor, so code that branches on them
        /// takes the editor path whatever the channel. Unity reports the platform it is running on.
        /// </summary>
        public static bool isEditor => true;
        public static RuntimePlatform platform => RuntimePlatform.WindowsEditor;

        /// <summary>Where PlayerPrefs are kept; the host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get => mDataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CultivationGame");
            set => mDataPath = value;
        }

        public static bool isQuitting { get; private set; }
        public static event Action quitting;

        /// <summary>
        /// This sets isQuitting and raises quitting at once. In Unity's editor, Quit is ignored.
        /// </summary>
        public static void Quit()
        {
            isQuitting = true;
            quitting?.Invoke();
        }

        /// <summary>
        /// This only prints the URL. Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    /// <summary>Kept in playerprefs.json under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static string mLoadedFrom;
        static Dictionary<string, string> mValues;

        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (mValues == null || mLoadedFrom != File)
                {
                    mLoadedFrom = File;
                    mValues = System.IO.File.Exists(File)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
                        : new Dictionary<string, string>();
                }
                return mValues;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value);
    }

    public enum KeyCode { None, A, D, S, W, F1 }

    /// <summary>Keys pressed by the host are down for one frame and up the next.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> mPressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> mDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> mUp = new HashSet<KeyCode>();

        public static void PressKey(KeyCode key) => mPressed.Add(key);

        internal static void BeginFrame()
        {
            mUp.Clear();
            mUp.UnionWith(mDown);
            mDown.Clear();
            mDown.UnionWith(mPressed);
            mPressed.Clear();
        }

        public static bool GetKeyDown(KeyCode key) => mDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => mUp.Contains(key);
        /// <summary>
        /// This always gives 0, whatever keys the host pressed. Unity returns the axis value from
        /// its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => 0;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color red => new Color(1, 0, 0);
        public static Color black => new Color(0, 0, 0);
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    /// <summary>Holds the state it was last told to play; a state lasts one second and no transition blends.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] string mState;
        [NonSerialized] float mStart;

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1)
        {
            mState = stateName;
            mStart = Time.time;
        }

        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(mState, Time.time - mStart);
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(null, 0);
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => new AnimatorTransitionInfo();
    }

    public struct AnimatorStateInfo
    {
        readonly string mName;

        internal AnimatorStateInfo(string name, float elapsed) { mName = name; normalizedTime = elapsed / 1f; }

        public float normalizedTime { get; }
        public float length => 1f;
        public bool IsName(string name) => mName != null && mName == name;
    }

    public struct AnimatorTransitionInfo { }

    /// <summary>Asset bundles are not built here: the game's editor path is taken instead.</summary>
    public class AssetBundle : Object
    {
        public T LoadAsset<T>(string name) where T : Object => null;
        public Object LoadAsset(string name) => null;
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleManifest : Object
    {
        public string[] GetAllDependencies(string assetBundleName) => new string[0];
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => mCalls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => mCalls.Remove(call);
        public void Invoke(T0 arg0) { foreach (var c in mCalls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Scenes are empty: loading one destroys the roots not kept with DontDestroyOnLoad and raises the events.</summary>
    public static class SceneManager
    {
        static Scene mActive = new Scene { name = "Startup" };

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event Events.UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene() => mActive;

        /// <summary>
        /// This finishes before it returns: roots are destroyed and sceneLoaded is raised at once,
        /// where Unity loads over later frames. The new scene also becomes the active one even with
        /// Additive, which Unity does not do.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var root in GameObject.Roots.ToArray()) if (!root.mDontDestroy) Object.Destroy(root);
                sceneUnloaded?.Invoke(mActive);
            }
            mActive = new Scene { name = sceneName };
            sceneLoaded?.Invoke(mActive, mode);
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.Networking
{
    /// <summary>No network requests for bundles here: every request fails at once.</summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public string url { get; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public float downloadProgress => 0;

        internal UnityWebRequest(string url) { this.url = url; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            result = Result.ConnectionError;
            error = "asset bundles are not served: " + url;
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) => new UnityWebRequest(uri);
    }

    public static class DownloadHandlerAssetBundle
    {
        public static AssetBundle GetContent(UnityWebRequest www) => null;
    }
}

namespace UnityEngine.U2D
{
    /// <summary>An atlas of blank sprites: any sprite name asked for is there.</summary>
    public class SpriteAtlas : Object
    {
        public string tag => name;
        public Sprite GetSprite(string name) => new Sprite { name = name };
    }
}

namespace UnityEngine
{
    /// <summary>Holds the clip it was told to play; nothing is heard.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying turns true whenever a clip is set and never turns false again, since nothing
        /// here ends playback. In Unity it turns false when the clip finishes.
        /// </summary>
        public void Play() => isPlaying = clip;
        public void PlayOneShot(AudioClip clip) { }
    }
}
