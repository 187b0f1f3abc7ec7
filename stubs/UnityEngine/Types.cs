/*
 * Stand-in for the Unity engine, written from the calls that the project's scripts make (not from
 * the engine's own code): values, input, settings, files, sound, particles and animation as plain
 * data holders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        // Turns the direction and blends the length.
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            float ma = a.magnitude, mb = b.magnitude;
            if (ma == 0 || mb == 0) return a + (b - a) * t;
            Vector3 na = a * (1 / ma), nb = b * (1 / mb);
            float dot = Mathf.Clamp(Dot(na, nb), -1, 1);
            Vector3 rel = nb - na * dot;
            float angle = (float)Math.Acos(dot) * t;
            Vector3 dir = rel.magnitude < 1e-6f ? na : na * (float)Math.Cos(angle) + rel * ((float)Math.Sin(angle) / rel.magnitude);
            return dir * (ma + (mb - ma) * t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color clear => new Color(0, 0, 0, 0);
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color magenta => new Color(1, 0, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Clamp(float v, float min, float max) => Math.Min(Math.Max(v, min), max);
        public static int Clamp(int v, int min, int max) => Math.Min(Math.Max(v, min), max);
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static int Abs(int v) => Math.Abs(v);
        /// <summary>
        /// A negative t gives a negative result here, as % keeps the sign, where Unity wraps it
        /// into 0..length.
        /// </summary>
        public static float PingPong(float t, float length)
        {
            float m = t % (2 * length);
            return m <= length ? m : 2 * length - m;
        }
    }

    // Seeded, so that runs repeat.
    public static class Random
    {
        static System.Random random = new System.Random(1);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit { public Vector3 point; }

    // The board is a plane at z = 0 under the whole screen.
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { point = new Vector3(ray.origin.x, ray.origin.y, 0) };
            return ray.direction.z != 0;
        }
    }

    public struct LayerMask
    {
        static List<string> names = new List<string>();
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        /// <summary>
        /// Any unknown name gets a new layer from 8 up, where Unity returns -1 for a layer that is
        /// not defined.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name) + 8;
        }
    }

    public enum KeyCode { None, Escape, F5, F8, LeftArrow, RightArrow, UpArrow, DownArrow }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// The button number is ignored; any button reads as mouseHeld, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => mouseHeld;
        public static void Press(KeyCode key) { held.Add(key); down.Add(key); }
        public static void Release(KeyCode key) { held.Remove(key); up.Add(key); }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;

        // DIARY_DATA points it elsewhere.
        public static string persistentDataPath =>
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("DIARY_DATA") ??
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "diary")).FullName;
    }

    // Kept in a file of the data folder, written by Save.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, string> Values()
        {
            if (loadedFrom != File)
            {
                loadedFrom = File;
                values = System.IO.File.Exists(File)
                    ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values().TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Values()[key] = value.ToString();
        public static void SetFloat(string key, float value) => Values()[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void Save() => System.IO.File.WriteAllLines(File, Values().Select(p => p.Key + "=" + p.Value));
    }

    public class TextAsset : Object { public string text; }
    public class Font : Object { public Font(string name) { this.name = name; } }
    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }

    // Reads the Resources folder that the build ships beside the binaries.
    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (!loaded.TryGetValue(path, out var asset))
            {
                var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                var file = Directory.Exists(Path.GetDirectoryName(full)) ? Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").FirstOrDefault() : null;
                if (file == null) return null;
                // Only .txt files become TextAssets and any other file becomes an empty Texture,
                // so a Font or AudioClip load gives null here, unlike Unity.
                asset = file.EndsWith(".txt") ? new TextAsset { text = File.ReadAllText(file) } : new Texture();
                asset.name = Path.GetFileName(full);
                loaded[path] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }

    public class SerializeField : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    public class GUIStyle { }

    public enum ShadowQuality { Disable, HardOnly, All }
    public static class QualitySettings { public static ShadowQuality shadows = ShadowQuality.All; }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Replaces clip, which Unity's PlayOneShot leaves alone.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { clip = oneShot; isPlaying = true; }
    }

    // A burst lasts one second.
    public class ParticleSystem : Component
    {
        float playedAt = float.NegativeInfinity;
        public void Play() => playedAt = Time.time;
        public bool isPlaying => Time.time - playedAt < 1;
    }

    public class AnimationState { public float speed = 1; }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string playing;
        /// <summary>
        /// An unknown clip name gets a new state here, and Play always returns true, where Unity
        /// gives null and false for a clip that is not there.
        /// </summary>
        public AnimationState this[string clip] => states.TryGetValue(clip, out var s) ? s : states[clip] = new AnimationState();
        public bool Play(string clip) { playing = clip; return true; }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;

        /// <summary>
        /// Ignores the mode, the body's rotation and its inertia: torque times deltaTime goes
        /// straight into angularVelocity, capped at maxAngularVelocity, unlike Unity.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += torque * Time.deltaTime;
            float m = angularVelocity.magnitude;
            if (m > maxAngularVelocity) angularVelocity = angularVelocity * (maxAngularVelocity / m);
        }
    }
}
