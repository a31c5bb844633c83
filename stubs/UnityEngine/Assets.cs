// Stand-in of the engine: assets (sprites, textures, materials, clips, ...) as plain objects, Resources and AssetBundle.
// The project ships no art: what the code loads is a blank placeholder (see Placeholder.Create).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Makes the blank placeholder that stands for a loaded asset the project does not ship.</summary>
    public static class Placeholder
    {
        public static Object Create(Type type, string path)
        {
            var name = Path.GetFileNameWithoutExtension(path ?? "");
            if (type == null || type == typeof(Object) || type == typeof(GameObject)) return GameObject.CreatePlaceholder(name, null, true);
            if (typeof(Component).IsAssignableFrom(type)) return GameObject.CreatePlaceholder(name, null, true).GetComponent(type);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { var so = ScriptableObject.CreateInstance(type); so.name = name; return so; }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        /// <summary>A blank clip; it lasts a second, as a clip has some length.</summary>
        static AnimationClip BlankClip(string name) => new AnimationClip { name = name, length = 1f };

        static int s_depth;
        /// <summary>A script on a placeholder gets its serialized fields as the unshipped scene or prefab would have them: text, lists and
        /// serializable values not null, and references to objects pointing at blank placeholder children named after the field.</summary>
        internal static void Wire(Component c)
        {
            if (s_depth > 2) return;
            s_depth++;
            try
            {
                // Engine components keep the references the prefab gives them: an animation's (blank) default clip, an animator's
                // (blank) controller with its clip, a canvas's (blank) camera, a scroll view's Viewport and Viewport/Content.
                if (c is Animation anim && anim.clip == null) anim.clip = BlankClip(c.name);
                if (c is Canvas cv && cv.worldCamera == null) cv.worldCamera = (Camera)Create(typeof(Camera), c.name);
                if (c is Animator anr && anr.runtimeAnimatorController == null)
                    anr.runtimeAnimatorController = new RuntimeAnimatorController { name = c.name, animationClips = new[] { BlankClip(c.name) } };
                if (c is UI.ScrollRect sr && sr.content == null) { sr.viewport = (RectTransform)c.transform.Find("Viewport"); sr.content = (RectTransform)sr.viewport.Find("Content"); }
                for (var t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.GetValue(c) != null) continue;
                        var ft = f.FieldType;
                        object v = null;
                        if (ft == typeof(string)) v = "";
                        else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft == typeof(GameObject)) v = GameObject.CreatePlaceholder(f.Name, c.transform);
                        else if (typeof(Component).IsAssignableFrom(ft)) v = GameObject.CreatePlaceholder(f.Name, c.transform).GetComponent(ft);
                        else if (!typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.IsClass && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null
                            && (ft.IsSerializable && ft.Assembly != typeof(object).Assembly || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) || ft.Assembly == typeof(Object).Assembly)) v = Activator.CreateInstance(ft);
                        if (v != null) f.SetValue(c, v);
                    }
            }
            finally { s_depth--; }
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Never null: any path gives a blank placeholder, where Unity returns null for a path with
        /// no asset.
        /// </summary>
        public static Object Load(string path) => Placeholder.Create(typeof(Object), path);
        public static Object Load(string path, Type type) => Placeholder.Create(type, path);
        public static T Load<T>(string path) where T : Object => (T)Placeholder.Create(typeof(T), path);
        public static ResourceRequest LoadAsync(string path, Type type = null) => AsyncOperation.Done(new ResourceRequest { _asset = Placeholder.Create(type, path) });
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Done();
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class AssetBundle : Object
    {
        static readonly HashSet<string> s_loaded = new HashSet<string>();
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => AsyncOperation.Done(new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) });
        /// <summary>A blank placeholder bundle; as in the engine, a bundle that is already loaded can't be loaded again (null).</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            // No file is read, so a path with no file behind it still gives a bundle; Unity
            // returns null for it.
            var name = Path.GetFileName(path);
            if (s_loaded.Add(name)) return new AssetBundle { name = name };
            Debug.LogError($"The AssetBundle '{path}' can't be loaded because another AssetBundle with the same files is already loaded.");
            return null;
        }
        /// <summary>
        /// Without a type it always makes a GameObject placeholder and any name succeeds; Unity
        /// loads the named asset of whatever type it is and returns null for a name not in the
        /// bundle.
        /// </summary>
        public Object LoadAsset(string name) => Placeholder.Create(typeof(GameObject), name);
        public Object LoadAsset(string name, Type type) => Placeholder.Create(type, name);
        public T LoadAsset<T>(string name) where T : Object => (T)Placeholder.Create(typeof(T), name);
        public AssetBundleRequest LoadAssetAsync(string name, Type type) => AsyncOperation.Done(new AssetBundleRequest { asset = Placeholder.Create(type, name) });
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => LoadAssetAsync(name, typeof(T));
        public AssetBundleRequest LoadAllAssetsAsync() => AsyncOperation.Done(new AssetBundleRequest());
        /// <summary>
        /// Empty even though LoadAsset succeeds for any name.
        /// </summary>
        public string[] GetAllAssetNames() => new string[0];
        /// <summary>
        /// The flag is ignored; the bundle is only marked destroyed and its name is freed so it can
        /// be loaded again.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; s_loaded.Remove(name); }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { }
    }
    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets => asset != null ? new[] { asset } : new Object[0];
    }
    public class AssetBundleManifest : Object
    {
        public string[] GetAllDependencies(string assetBundleName) => new string[0];
        public string[] GetDirectDependencies(string assetBundleName) => new string[0];
        public string[] GetAllAssetBundles() => new string[0];
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Made with Activator, so Awake and OnEnable are not called, as Unity calls them.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }
    public class Texture2D : Texture
    {
        Color[] pixels = new Color[0];
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// A new texture on each call, with every pixel left at the default clear color rather than
        /// white, unlike Unity's shared white texture.
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4);
        /// <summary>
        /// Out-of-range coordinates are always clamped, whatever wrapMode is; Unity repeats them
        /// under Repeat.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels.Length == 0 ? Color.clear : pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public void Apply() { }
        /// <summary>
        /// Nothing is decoded: any non-empty data returns true and the size and pixels stay as they
        /// were, where Unity decodes the image and resizes the texture.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        public byte[] EncodeToPNG() => new byte[0];
    }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, int antiAliasing) => new RenderTexture(width, height, depthBuffer);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>
        /// The size is in pixels and centered on the origin; Unity divides by pixelsPerUnit and
        /// offsets by the pivot, and pixelsPerUnit is not even kept here.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width, rect.height));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name };
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; props = new Dictionary<string, object>(source.props); }
        internal Material() { }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; }
        public void SetFloat(string name, float value) => props[name] = value;
        public float GetFloat(string name) => props.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetInt(string name, int value) => props[name] = value;
        public int GetInt(string name) => props.TryGetValue(name, out var v) ? (int)v : 0;
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => props.TryGetValue(name, out var v) ? (Color)v : default;
        public void SetVector(string name, Vector4 value) => props[name] = value;
        public Vector4 GetVector(string name) => props.TryGetValue(name, out var v) ? (Vector4)v : default;
        public void SetTexture(string name, Texture value) => props[name] = value;
        public void SetTextureScale(string name, Vector2 value) => props[name + "_ST.scale"] = value;
        public void SetTextureOffset(string name, Vector2 value) => props[name + "_ST.offset"] = value;
        public Texture GetTexture(string name) => props.TryGetValue(name, out var v) ? (Texture)v : null;
        /// <summary>
        /// True only for names set earlier through this class (scale and offset go under other
        /// keys), while Unity answers from the shader's properties.
        /// </summary>
        public bool HasProperty(string name) => props.ContainsKey(name);
        public void EnableKeyword(string keyword) => props["#" + keyword] = true;
        public void DisableKeyword(string keyword) => props.Remove("#" + keyword);
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int vertexCount => vertices.Length;
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }
    public class Font : Object { }
    public class AnimationClip : Object { public float length { get; set; } }
    public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; internal set; } = new AnimationClip[0]; }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
    }
}
