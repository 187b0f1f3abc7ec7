/*
 * Stand-in for the Unity engine, written from the calls that the project's scripts make (not from
 * the engine's own code): cameras, screen, materials, shaders and textures as data holders. Nothing
 * is drawn; Graphics.Blit and GL.Clear only record that they were called.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class RenderTexture : Texture
    {
        public static int temporaries;
        public int width, height, discards;
        public RenderTexture(int width, int height, int depth = 0) { this.width = width; this.height = height; }
        /// <summary>
        /// Always makes a new texture and counts it, where Unity may hand back one from its pool;
        /// ReleaseTemporary only lowers the count.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) { temporaries++; return new RenderTexture(width, height); }
        public static void ReleaseTemporary(RenderTexture texture) => temporaries--;
        public void DiscardContents() => discards++;
    }

    // Known once the project's shader asset is made (new Shader(name)).
    public class Shader : Object
    {
        static Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        static List<string> properties = new List<string>();
        public Shader(string name) { this.name = name; known[name] = this; }
        public static Shader Find(string name) => known.TryGetValue(name, out var s) ? s : null;
        /// <summary>
        /// Ids here are list indexes from 0 in order of first request, not Unity's own property
        /// ids.
        /// </summary>
        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name)) properties.Add(name);
            return properties.IndexOf(name);
        }
        internal static string PropertyName(int id) => properties[id];
    }

    public class Material : Object
    {
        Dictionary<string, object> values = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader;
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }
        T Get<T>(string property) => values.TryGetValue(property, out var v) ? (T)v : default;
        public void SetFloat(string property, float value) => values[property] = value;
        public void SetFloat(int id, float value) => SetFloat(Shader.PropertyName(id), value);
        public float GetFloat(string property) => Get<float>(property);
        public float GetFloat(int id) => GetFloat(Shader.PropertyName(id));
        public void SetColor(string property, Color value) => values[property] = value;
        public Color GetColor(string property) => Get<Color>(property);
        public void SetTexture(string property, Texture value) => values[property] = value;
        public Texture GetTexture(string property) => Get<Texture>(property);
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
    }

    public static class Graphics
    {
        public static List<(Texture source, RenderTexture dest, Material mat, int pass)> blits = new List<(Texture, RenderTexture, Material, int)>();
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) => blits.Add((source, dest, mat, pass));
    }

    public static class GL
    {
        public static int clears;
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) => clears++;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor, Depth, Nothing }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        /// <summary>
        /// Ignores the camera's projection and position: the ray starts at the given screen x and y
        /// at z = -1000 and points along +z, where Unity projects the point through the camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x, pos.y, -1000), Vector3.forward);
    }

    public struct Resolution { public int width, height; }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;
        public static Resolution[] resolutions =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1920, height = 1080 },
            new Resolution { width = 2560, height = 1440 },
        };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    // Gives each renderer its own copy of its material the first time it is asked for.
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool own;
        public Material material
        {
            get
            {
                if (!own) sharedMaterial = new Material(sharedMaterial);
                own = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; own = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
}
