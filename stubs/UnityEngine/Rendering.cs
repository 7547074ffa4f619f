// Stand-in for the Unity engine, written from this game's calls: renderers, cameras, audio and
// the animator, kept as plain data that the screen dump reads.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Sprite(string name, float width, float height) { this.name = name; rect = new Rect(0, 0, width, height); }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        internal readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string property, Vector2 offset) { textureOffsets[property] = offset; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public int[] triangles { get; set; }
        public Vector2[] uv { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// A plain property that returns the material as set, whereas Unity's Renderer.material
        /// gives the renderer its own copy on first access.
        /// </summary>
        public Material material { get; set; }
        public string sortingLayerName { get; set; }
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        /// <summary>
        /// Both names read and write one field; in Unity, reading mesh gives the filter its own
        /// copy of a shared mesh.
        /// </summary>
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllInScene())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>Orthographic: the screen's middle is the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 pos = transform.position;
            float h = orthographicSize * 2, w = h * aspect;
            return new Vector3(pos.x + (p.x / pixelWidth - 0.5f) * w, pos.y + (p.y / pixelHeight - 0.5f) * h, pos.z + p.z);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>A clip plays from its start until its length has passed on the real-time clock; a loop until Stop.</summary>
    public class AudioSource : Behaviour
    {
        readonly List<(AudioClip clip, float end)> oneShots = new List<(AudioClip, float)>();
        float playEnd = -1;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;

        public void PlayOneShot(AudioClip shot)
        {
            if (shot != null) oneShots.Add((shot, Time.realtimeSinceStartup + shot.length));
        }
        /// <summary>
        /// The end time ignores pitch, so a clip plays for its full length at any pitch, while in
        /// Unity a higher pitch ends it sooner.
        /// </summary>
        public void Play() { playEnd = clip == null ? -1 : Time.realtimeSinceStartup + clip.length; }
        public void Stop() { playEnd = -1; oneShots.Clear(); }

        bool ClipPlaying { get { return playEnd >= 0 && (loop || Time.realtimeSinceStartup < playEnd); } }
        public bool isPlaying { get { return Playing().Count > 0; } }

        internal List<string> Playing()
        {
            oneShots.RemoveAll(s => Time.realtimeSinceStartup >= s.end);
            List<string> names = new List<string>();
            if (ClipPlaying) names.Add(clip.name + (loop ? " (loop)" : ""));
            foreach (var s in oneShots) names.Add(s.clip.name);
            return names;
        }
    }

    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public bool looping;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        internal readonly List<(string path, bool active)> activations = new List<(string, bool)>();
        public AnimationClip(string name, float length, bool looping) { this.name = name; this.length = length; this.looping = looping; }
        public void AddEvent(AnimationEvent e) { events.Add(e); }
        /// <summary>Entering the clip's state shows or hides a child object, which then stays so.</summary>
        public void SetActiveOnEnter(string path, bool active) { activations.Add((path, active)); }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
    }

    /// <summary>
    /// States with clips; the first is the default. SetTrigger("tX") enters state X, with its clip
    /// when the host gave one, else clipless with a normalized time of 1.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly List<(string name, AnimationClip clip)> states = new List<(string, AnimationClip)>();
        string state;
        AnimationClip current;
        float stateTime;
        public AnimatorUpdateMode updateMode { get; set; }

        public void AddState(string name, AnimationClip clip)
        {
            states.Add((name, clip));
            if (states.Count == 1) Enter(name);
        }

        void Enter(string name)
        {
            state = name;
            current = null;
            foreach (var s in states) if (s.name == name) current = s.clip;
            stateTime = 0;
            if (current != null)
                foreach (var (path, active) in current.activations) transform.Find(path).gameObject.SetActive(active);
            Fire(-1, 0);
        }

        public void SetTrigger(string trigger)
        {
            // The state changes at once, with no transitions, whereas in Unity a trigger is a
            // parameter that the controller's transitions act on in a later update.
            Enter(trigger.StartsWith("t") ? trigger.Substring(1) : trigger);
        }
        /// <summary>
        /// Empty, since SetTrigger here leaves nothing pending; in Unity it clears a trigger still
        /// waiting to be consumed.
        /// </summary>
        public void ResetTrigger(string trigger) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            float n = current == null || current.length <= 0 ? 1f : stateTime / current.length;
            return new AnimatorStateInfo { state = state, normalizedTime = n };
        }

        internal void Advance()
        {
            float before = stateTime;
            stateTime += updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            Fire(before, stateTime);
        }

        /// <summary>Calls the events whose time lies in (from, to], repeating for looping clips.</summary>
        void Fire(float from, float to)
        {
            if (current == null || current.length <= 0 || to <= from) return;
            string at = state;
            float first = current.looping && from > 0 ? (float)System.Math.Floor(from / current.length) * current.length : 0;
            for (float start = first; start <= to; start += current.length)
            {
                foreach (AnimationEvent e in current.events.ToArray())
                {
                    float t = start + e.time;
                    if (t > from && t <= to && state == at)
                        Engine.SendToObject(gameObject, e.functionName, e.intParameter);
                }
                if (!current.looping) break;
            }
        }
    }
}
