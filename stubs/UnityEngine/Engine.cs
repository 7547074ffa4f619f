// Stand-in for the Unity engine, written from this game's calls: the frame, levels, assets and
// the screen dump, as the host program drives them.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Animator> animators = new List<Animator>();
        internal static readonly List<AudioSource> audioSources = new List<AudioSource>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(bool load, string name)> pendingLevels = new List<(bool, string)>();
        static readonly Dictionary<string, Action> levelBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();
        static readonly List<string> loadedLevels = new List<string>();
        static List<Component> deferred;
        static bool buildingPrefab;
        static string currentLevel = "boot";

        internal static int frameCount;
        public static bool QuitRequested { get; internal set; }
        static readonly string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        public static IReadOnlyList<string> LoadedLevels { get { return loadedLevels; } }

        // ---- host set-up ----
        public static void RegisterLevel(string name, Action builder) { levelBuilders[name] = builder; }
        public static void RegisterPrefab(string path, Func<GameObject> builder) { prefabs[path] = builder; }
        public static void RegisterAsset(string path, params Object[] objects) { assets[path] = objects; }
        public static void SetLayers(params string[] names) { LayerMask.names = names; }

        /// <summary>Builds the boot scene: its objects awake once the builder is done.</summary>
        public static void Boot(Action builder)
        {
            currentLevel = "boot";
            loadedLevels.Add("boot");
            Build(() => { builder(); return null; }, false);
        }

        public static void SetInput(IEnumerable<string> buttons, IDictionary<string, float> axes)
        {
            Input.held = new HashSet<string>(buttons);
            Input.axes = new Dictionary<string, float>(axes);
        }

        internal static void Report(Exception e)
        {
            Console.WriteLine("Exception: " + e);
        }

        internal static void Register(GameObject go)
        {
            if (buildingPrefab) { go.detached = true; return; }
            AddRoot(go);
        }

        internal static void AddRoot(GameObject go)
        {
            go.detached = false;
            go.level = currentLevel;
            if (!roots.Contains(go)) roots.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) scripts.Add(mb);
            if (c is Collider2D col) colliders.Add(col);
            if (c is Rigidbody2D rb) bodies.Add(rb);
            if (c is Animator an) animators.Add(an);
            if (c is AudioSource au) audioSources.Add(au);
            if (deferred != null) deferred.Add(c);
            else if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; mb.Send("Awake"); }
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) mb.Send("OnEnable");
        }

        /// <summary>Runs a builder, then Awake and OnEnable for its new components in the order they were added.</summary>
        internal static GameObject Build(Func<GameObject> builder, bool prefab, bool live = true)
        {
            List<Component> saved = deferred;
            bool savedPrefab = buildingPrefab;
            deferred = new List<Component>();
            buildingPrefab = prefab;
            GameObject go = builder();
            List<Component> made = deferred;
            deferred = saved;
            buildingPrefab = savedPrefab;
            if (!live) return go;
            if (prefab && !savedPrefab) AddRoot(go);
            foreach (Component c in made)
                if (c.gameObject.activeInHierarchy) Wake(c);
            return go;
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                if (nowActive) Wake(mb);
                else
                {
                    if (mb.awoken && mb.enabled) mb.Send("OnDisable");
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform c in go.transform.children.ToArray())
                if (c.gameObject.activeSelf) ActiveChanged(c.gameObject, nowActive);
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                foreach (GameObject g in Subtree(c.gameObject)) yield return g;
        }

        internal static IEnumerable<GameObject> Roots() { return roots.ToArray(); }
        internal static IEnumerable<GameObject> AllInScene()
        {
            foreach (GameObject r in roots.ToArray())
                foreach (GameObject g in Subtree(r)) yield return g;
        }

        // ---- assets ----
        static readonly Dictionary<string, GameObject> prefabAssets = new Dictionary<string, GameObject>();
        internal static Object[] LoadAssets(string path)
        {
            if (prefabs.TryGetValue(path, out Func<GameObject> builder))
            {
                if (!prefabAssets.TryGetValue(path, out GameObject asset))
                {
                    asset = Build(builder, true, false);
                    asset.m_active = false;
                    asset.name = path.Substring(path.LastIndexOf('/') + 1);
                    asset.builder = builder;
                    prefabAssets[path] = asset;
                }
                return new Object[] { asset };
            }
            if (assets.TryGetValue(path, out Object[] found)) return found;
            foreach (string ext in new[] { ".csv", ".txt" })
            {
                string file = System.IO.Path.Combine(ResourcesPath, path + ext);
                if (System.IO.File.Exists(file))
                    return new Object[] { new TextAsset(System.IO.File.ReadAllText(file)) { name = path.Substring(path.LastIndexOf('/') + 1) } };
            }
            return new Object[0];
        }

        // ---- levels ----
        internal static void RequestLevel(bool load, string name) { pendingLevels.Add((load, name)); }

        static void LoadLevel(string name)
        {
            loadedLevels.Add(name);
            currentLevel = name;
            Build(() => { levelBuilders[name](); return null; }, false);
        }

        static void UnloadLevel(string name)
        {
            foreach (GameObject r in roots.ToArray())
                if (r.level == name) DestroyNow(r);
            loadedLevels.Remove(name);
            if (currentLevel == name) currentLevel = loadedLevels.Count > 0 ? loadedLevels[loadedLevels.Count - 1] : "boot";
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform c in go.transform.children.ToArray()) DestroyNow(c.gameObject);
                foreach (Component c in go.components) { StopOwned(c); c.destroyed = true; }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                else roots.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component c && !(c is Transform))
            {
                StopOwned(c);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        static void StopOwned(Component c)
        {
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        // ---- the frame ----
        public static void Frame()
        {
            frameCount++;
            Input.Advance();
            Time.Advance();
            RunStarts();
            while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-9)
            {
                Time.fixedTimeD += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics2D.Step();
                Time.inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (co.Ready && co.owner.gameObject.activeInHierarchy) co.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (Animator an in animators.ToArray())
                if (!an.destroyed && an.enabled && an.gameObject.activeInHierarchy) an.Advance();
            Broadcast("LateUpdate");
            Broadcast("OnRenderObject");
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (Object obj in pendingDestroy.ToArray()) DestroyNow(obj);
            pendingDestroy.Clear();
            foreach (var (load, name) in pendingLevels.ToArray())
            {
                if (load) LoadLevel(name);
                else UnloadLevel(name);
            }
            pendingLevels.Clear();
            scripts.RemoveAll(s => s.destroyed);
            colliders.RemoveAll(s => s.destroyed);
            bodies.RemoveAll(s => s.destroyed);
            animators.RemoveAll(s => s.destroyed);
            audioSources.RemoveAll(s => s.destroyed);
        }

        static bool Live(MonoBehaviour s) { return !s.destroyed && s.awoken && s.enabled && s.gameObject.activeInHierarchy; }

        static void RunStarts()
        {
            foreach (MonoBehaviour s in scripts.ToArray())
                if (!s.started && Live(s)) { s.started = true; s.Send("Start"); }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour s in scripts.ToArray())
            {
                if (!Live(s)) continue;
                if (!s.started) { s.started = true; s.Send("Start"); }
                if (Live(s)) s.Send(message);
            }
        }

        /// <summary>Sends a message to every enabled script of an active object.</summary>
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && Live(mb)) mb.Send(message, arg);
        }

        // ---- the screen dump ----
        public static List<string> Dump()
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            List<string> lines = new List<string>
            {
                string.Format(ci, "frame {0} time {1:0.00} timeScale {2} levels {3}", frameCount, Time.time, Time.timeScale, string.Join(",", loadedLevels))
            };
            foreach (GameObject r in roots.ToArray()) DumpObject(r, r.name, lines, ci);
            foreach (AudioSource au in audioSources)
                if (!au.destroyed)
                    foreach (string clip in au.Playing()) lines.Add("audio " + clip);
            return lines;
        }

        static void DumpObject(GameObject go, string path, List<string> lines, CultureInfo ci)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components)
            {
                if (c is SpriteRenderer sr && sr.enabled)
                    lines.Add(string.Format(ci, "{0} sprite {1} at ({2:0.00}, {3:0.00}){4}", path, sr.sprite == null ? "-" : sr.sprite.name,
                        go.transform.position.x, go.transform.position.y, sr.color == Color.white ? "" : " colour " + sr.color));
                else if (c is UI.Image im && im.enabled)
                    lines.Add(string.Format(ci, "{0} image {1} fill {2:0.##}{3}", path, im.sprite == null ? "-" : im.sprite.name, im.fillAmount,
                        im.color == Color.white ? "" : " colour " + im.color));
                else if (c is UI.RawImage ri && ri.enabled)
                    lines.Add(path + " rawimage " + (ri.texture == null ? "-" : ri.texture.name));
                else if (c is UI.Text tx && tx.enabled)
                    lines.Add(path + " text \"" + tx.text + "\" colour " + tx.color);
            }
            foreach (Transform t in go.transform.children.ToArray())
                DumpObject(t.gameObject, path + "/" + t.gameObject.name, lines, ci);
        }
    }
}
