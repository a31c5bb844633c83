// Stand-in of the engine: Animator, Animation, AudioSource, ParticleSystem, colliders and physics queries. They keep their values;
// nothing is animated, played or simulated headless, and a physics query hits nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    public struct AnimatorStateInfo
    {
        internal int hash;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) => hash == Animator.StringToHash(name);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "";
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        /// <summary>
        /// Uses string.GetHashCode, which .NET randomizes per process, so the hash for a name
        /// changes from run to run, unlike Unity, where it stays the same; an int saved in one run
        /// won't match in the next.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => state = stateName;
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { }
        public void CrossFade(string stateName, float transitionDuration) => state = stateName;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0f;
        public int GetCurrentAnimatorClipInfoCount(int layerIndex) => 0;
        /// <summary>
        /// Every state reports normalizedTime 1 and length 0 at once, so it always reads as
        /// finished; in Unity normalizedTime grows as the state plays.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { hash = StringToHash(state), normalizedTime = 1f };
        public void Rebind() { }
        public void Update(float deltaTime) { }
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1f;
        public float length => clip != null ? clip.length : 0f;
        public WrapMode wrapMode { get; set; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying => false;
        /// <summary>
        /// An unknown name adds and returns a new empty state, so GetClip gives null for it but
        /// GetClipCount still grows; Unity returns null and adds nothing.
        /// </summary>
        public AnimationState this[string name] { get { foreach (var s in states) if (s.name == name) return s; var n = new AnimationState { name = name }; states.Add(n); return n; } }
        /// <summary>
        /// Returns true even when there is no clip to play, unlike Unity, which returns false then;
        /// isPlaying and IsPlaying stay false throughout.
        /// </summary>
        public bool Play() => true;
        public bool Play(string animation) => true;
        public void Stop() { }
        public void Stop(string name) { }
        public void Rewind() { }
        public void Sample() { }
        public bool IsPlaying(string name) => false;
        public void AddClip(AnimationClip clip, string newName) => this[newName].clip = clip;
        public AnimationClip GetClip(string name) => this[name].clip;
        public int GetClipCount() => states.Count;
        public IEnumerator GetEnumerator() => states.GetEnumerator();
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// With a clip set, isPlaying stays true until Stop or Pause, because no clip ever ends
        /// here; Unity clears it when a non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = clip != null;
    }
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration { get => system._duration; set => system._duration = value; }
            public bool loop { get => system._loop; set => system._loop = value; }
            public float simulationSpeed { get => system._speed; set => system._speed = value; }
            public float startLifetime { get => system._lifetime; set => system._lifetime = value; }
            public float startLifetimeMultiplier { get => system._lifetime; set => system._lifetime = value; }
            public float startSpeedMultiplier { get => system._startSpeed; set => system._startSpeed = value; }
        }
        public struct CollisionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system._collision; set => system._collision = value; }
        }
        internal float _duration = 5f, _speed = 1f, _lifetime = 5f, _startSpeed = 5f;
        internal bool _loop = true, _collision;
        bool playing;
        public MainModule main => new MainModule { system = this };
        public CollisionModule collision => new CollisionModule { system = this };
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public bool isPaused => false;
        public int particleCount => 0;
        public void Play(bool withChildren = true) => playing = true;
        public void Stop(bool withChildren = true) => playing = false;
        public void Pause(bool withChildren = true) => playing = false;
        public void Clear(bool withChildren = true) { }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
        public void Emit(int count) { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>
        /// The bounds are zero-sized at the transform's position whatever the size, center or
        /// radius, unlike Unity, where they enclose the collider's shape.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -1) => false;
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -1) => new RaycastHit[0];
    }

    public struct Plane
    {
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
        public Plane(Vector3 inNormal, float d) { normal = inNormal.normalized; distance = d; }
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, normal), ndot = -Vector3.Dot(ray.origin, normal) - distance;
            if (Mathf.Approximately(vdot, 0f)) { enter = 0f; return false; }
            enter = ndot / vdot;
            return enter > 0f;
        }
        public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(normal, p) + distance;
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public static class RectTransformUtility
    {
        // screen point = world point: the stand-in's canvases stand at their screen points (see Camera.rendersCanvas)
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null) =>
            rect.rect.Contains((Vector2)rect.InverseTransformPoint(screenPoint));
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;
    }
}
