// Stand-in for the Unity engine: time, resources, player prefs, application and input, and the data
// components (animator, audio, renderers, materials, text mesh, particles). Nothing is drawn or played aloud.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        /// <summary>
        /// This stays at 0.02 seconds unless code sets it, where Unity's deltaTime is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> map = new Dictionary<string, Object>();
        public static Object Load(string path) { return map.TryGetValue(path, out Object o) ? o : null; }
    }

    /// <summary>Kept in a file, as on a device; PLAYERPREFS_FILE or the path field points it elsewhere.</summary>
    public static class PlayerPrefs
    {
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin", "PlayerPrefs.txt");
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)));
            File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
        }

        internal static void Reload() { values = null; }
    }

    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, OSXPlayer, LinuxPlayer, IPhonePlayer, Android }
    public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, Spanish, Unknown }

    public static class Application
    {
        /// <summary>
        /// This is always LinuxPlayer unless code sets it, where Unity reports the platform that is
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string version = "1.0";
        public static int targetFrameRate;

        public static SystemLanguage systemLanguage
        {
            // Only cultures whose English name begins with a language in this enum are recognised,
            // and every other gives Unknown. Unity names many more languages.
            get { return Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage l) ? l : SystemLanguage.Unknown; }
        }

        /// <summary>Player prefs are written, as Unity does on quitting, and the host's loop ends.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Host.Quit = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public enum KeyCode { None, Return }

    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouseDown;
        public static Vector3 mousePosition;
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// Only button 0 is ever reported as pressed, where Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>A state of the host's animator controller: a bool parameter starts it, its clip plays for length seconds,
    /// keeps the given colliders enabled while it plays, and on leaving calls OnStateExit on its behaviours.</summary>
    public class AnimatorState
    {
        public string parameter;
        public float length;
        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        public Collider[] colliders = new Collider[0];
        internal float left = -1f;
    }

    public class Animator : Behaviour
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            if (value && !was)
                foreach (AnimatorState s in states.Where(s => s.parameter == name && s.left < 0f))
                {
                    s.left = s.length;
                    foreach (Collider c in s.colliders) c.enabled = true;
                }
        }

        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) ? (int)v : 0; }

        internal void Tick(float dt)
        {
            foreach (AnimatorState s in states.Where(s => s.left >= 0f))
            {
                s.left -= dt;
                if (s.left >= 0f) continue;
                foreach (Collider c in s.colliders) c.enabled = false;
                foreach (StateMachineBehaviour b in s.behaviours) b.OnStateExit(this, new AnimatorStateInfo(), 0);
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) : base(name) { this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        float started = -1f;

        public bool isPlaying { get { return clip != null && started >= 0f && (loop || Time.time < started + clip.length); } }
        public void Play() { started = Time.time; }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// This emits nothing, where Unity's ParticleSystem.Play starts the system emitting.
        /// </summary>
        public void Play() { }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Shader : Object
    {
        public Shader(string name) : base(name) { }
    }

    public class Texture : Object
    {
        public Texture(string name) : base(name) { }
    }

    public class Sprite : Object
    {
        public Sprite(string name) : base(name) { }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) : base(shader?.name) { this.shader = shader; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
    }
}
