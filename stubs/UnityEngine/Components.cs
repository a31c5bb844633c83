// Stand-in of the engine: the built-in components the scripts use (camera, canvas, renderers, particles, animation, audio),
// each keeping its values; nothing is drawn or played headless.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>A canvas names this camera (Canvas.worldCamera). The engine places such a canvas in front of its camera; the stand-in
        /// leaves its objects at their screen points (as on an overlay canvas), so this camera maps points unchanged, as the engine's
        /// camera and canvas together map the canvas's own points.</summary>
        internal bool rendersCanvas;

        // The engine's projection: the camera looks along its transform's forward; a viewport point is (0..1, 0..1, the depth along
        // forward), the screen point its x and y scaled by the screen's size.
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            if (rendersCanvas) return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
            var v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3((v.x / (h * aspect) + 1) / 2, (v.y / h + 1) / 2, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            if (rendersCanvas) return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
            float h = orthographic ? orthographicSize : p.z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return transform.position + transform.rotation * new Vector3((p.x * 2 - 1) * h * aspect, (p.y * 2 - 1) * h, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        /// <summary>From the near clip plane through the screen point: away from the camera (perspective), along forward (orthographic).</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            var origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(origin, orthographic || rendersCanvas ? transform.forward : origin - transform.position);
        }
    }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public RenderMode renderMode { get; set; }
        Camera _worldCamera;
        public Camera worldCamera { get => _worldCamera; set { _worldCamera = value; if (value != null) value.rendersCanvas = true; } }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public bool pixelPerfect { get; set; }
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas { get { var c = this; for (var t = transform.parent; t != null; t = t.parent) { var p = t.GetComponent<Canvas>(); if (p != null) c = p; } return c; } }
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class Renderer : Behaviour
    {
        Material _material;
        Material[] _materials;
        public Material sharedMaterial { get => _material; set => _material = value; }
        /// <summary>
        /// Here material and sharedMaterial are one field, so edits reach every renderer sharing
        /// it; Unity's material getter gives this renderer its own copy.
        /// </summary>
        public Material material { get => _material ??= new Material(); set => _material = value; }
        public Material[] sharedMaterials { get => _materials ?? (_material != null ? new[] { _material } : new Material[0]); set => _materials = value; }
        /// <summary>
        /// Returns the shared array itself; Unity's materials getter gives per-renderer copies.
        /// </summary>
        public Material[] materials { get => sharedMaterials; set => _materials = value; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        /// <summary>
        /// True whenever the renderer is enabled and active here; Unity's isVisible asks whether
        /// any camera sees the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        /// <summary>
        /// Always a zero-size box at the transform's position here; Unity's bounds enclose the
        /// rendered geometry in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; }
    }
    public sealed class ParticleSystemRenderer : Renderer { }
    public sealed class LineRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3>();
        public int positionCount { get => points.Count; set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); } }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
        public void SetPositions(Vector3[] positions) { points.Clear(); points.AddRange(positions); }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
    }
    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool emitting { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public void Clear() { }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Returns the shared mesh itself, creating an empty one when none is set; Unity's mesh
        /// getter gives this filter its own copy of the shared mesh.
        /// </summary>
        public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public struct Matrix4x4
    {
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 x = q * new Vector3(s.x, 0, 0), y = q * new Vector3(0, s.y, 0), z = q * new Vector3(0, 0, s.z);
            return new Matrix4x4 { m00 = x.x, m10 = x.y, m20 = x.z, m01 = y.x, m11 = y.y, m21 = y.z, m02 = z.x, m12 = z.y, m22 = z.z, m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1 };
        }
        public Vector3 MultiplyPoint(Vector3 p) => new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
    }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { var l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
        /// <summary>
        /// Only the built-in layer names resolve here; a layer the project defines gives -1, where
        /// Unity would return its index.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName switch { "Default" => 0, "TransparentFX" => 1, "Ignore Raycast" => 2, "Water" => 4, "UI" => 5, _ => -1 };
        public static string LayerToName(int layer) => layer switch { 0 => "Default", 1 => "TransparentFX", 2 => "Ignore Raycast", 4 => "Water", 5 => "UI", _ => "" };
    }

    public static class ColorUtility
    {
        static byte B(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);
        public static string ToHtmlStringRGB(Color c) => $"{B(c.r):X2}{B(c.g):X2}{B(c.b):X2}";
        public static string ToHtmlStringRGBA(Color c) => $"{B(c.r):X2}{B(c.g):X2}{B(c.b):X2}{B(c.a):X2}";
        public static bool TryParseHtmlString(string s, out Color color)
        {
            color = Color.white;
            // Only #RRGGBB and #RRGGBBAA pass here; Unity also accepts #RGB, #RGBA and named
            // colors such as red.
            if (string.IsNullOrEmpty(s) || s[0] != '#' || (s.Length != 7 && s.Length != 9)) return false;
            try
            {
                float P(int i) => Convert.ToInt32(s.Substring(i, 2), 16) / 255f;
                color = new Color(P(1), P(3), P(5), s.Length == 9 ? P(7) : 1f);
                return true;
            }
            catch (FormatException) { return false; }
        }
    }

    public class Gradient
    {
        /// <summary>
        /// Always white in this stub; Unity interpolates the gradient's color and alpha keys at the
        /// given time.
        /// </summary>
        public Color Evaluate(float time) => Color.white;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }
    public class AnimationCurve
    {
        public Keyframe[] keys { get; set; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
        /// <summary>
        /// A straight line in this stub, unlike Unity's curve, which starts and ends flat.
        /// </summary>
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => Linear(t0, v0, t1, v1);
        /// <summary>
        /// Straight-line interpolation between neighbouring keys, clamped to the first and last
        /// values; Unity shapes each span by the keys' tangents. For example, keys (0,0) and (2,10)
        /// give 5 at time 1.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
            return keys[keys.Length - 1].value;
        }
    }

    public struct UIVertex
    {
        public Vector3 position, normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0, uv1, uv2, uv3;
        public static UIVertex simpleVert => new UIVertex { color = new Color32(255, 255, 255, 255), normal = Vector3.back, tangent = new Vector4(1, 0, 0, -1) };
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public Vector2 generationExtents;
        public bool resizeTextForBestFit;
    }
    public class TextGenerator
    {
        public Rect rectExtents { get; set; }
        public int lineCount { get; private set; }
        /// <summary>
        /// Every character counts as fontSize wide here; Unity measures the font's glyphs. For
        /// example, "abc" at size 14 gives 42.
        /// </summary>
        public float GetPreferredWidth(string str, TextGenerationSettings settings) => (str ?? "").Length * settings.fontSize;
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            int perLine = settings.generationExtents.x > 0 && settings.fontSize > 0 ? Math.Max(1, (int)(settings.generationExtents.x / settings.fontSize)) : int.MaxValue;
            lineCount = 0;
            foreach (var line in (str ?? "").Split('\n')) lineCount += Math.Max(1, (line.Length + perLine - 1) / perLine);
            return lineCount * settings.fontSize * (settings.lineSpacing > 0 ? settings.lineSpacing : 1);
        }
    }

    /// <summary>A device bridge: records the call and answers the type's default.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> Calls = new List<string>();
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) => Calls.Add($"{className}.{methodName}");
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default; }
        public void CallStatic(string methodName, params object[] args) => Calls.Add($"{className}.{methodName}");
        public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName, args); return default; }
        public T GetStatic<T>(string fieldName) => default;
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
