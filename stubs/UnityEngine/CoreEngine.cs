// Stand-in for the Unity player loop: messages by name, Awake/Start order, coroutines,
// deferred Destroy, Instantiate, scene loading, and the mouse and trigger messages of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal bool done;
        internal int steppedFrame = -1;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }

    // The engine's state and frame loop. The host and the tests drive it through the public members.
    public static class Engine
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(float time, Action action)> delayed = new List<(float, Action)>();
        static List<Component> awakeQueue = new List<Component>();
        static readonly HashSet<Component> awoken = new HashSet<Component>(), enabledCalled = new HashSet<Component>(), started = new HashSet<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static GameObject hovered, pressed;
        static List<GameObject> pointed = new List<GameObject>();
        static string pendingScene;
        static float fixedTime;
        internal static int buildingAsset, loading;

        // Scene builders by scene name; DefaultSceneBuilder builds any other name. SceneNames gives the indexes.
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        public static Action<string> DefaultSceneBuilder;
        public static readonly List<string> SceneNames = new List<string>();
        public static event Action<string> SceneLoading;
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>
        /// Every frame advances time by this fixed length, so Time.deltaTime stays the same from
        /// frame to frame unless timeScale changes; in Unity it follows the real time each frame
        /// took.
        /// </summary>
        public static float FrameLength = 0.02f;
        public static bool QuitRequested { get; internal set; }
        public static int FrameCount { get; private set; }

        // Runs a scene or prefab builder as a scene load would: objects get Awake once all are built.
        public static void Build(Action build)
        {
            loading++;
            try { build(); } finally { loading--; }
            FlushAwake();
        }

        public static void Reset()
        {
            foreach (var g in sceneObjects.ToList()) if (g.transform.parent == null) DestroyNow(g);
            sceneObjects.Clear(); destroyQueue.Clear(); coroutines.Clear(); delayed.Clear();
            awakeQueue.Clear(); awoken.Clear(); enabledCalled.Clear(); started.Clear(); asyncLoads.Clear();
            touching.Clear(); hovered = pressed = null; pointed.Clear(); pendingScene = null; loading = buildingAsset = 0;
            SceneBuilders.Clear(); DefaultSceneBuilder = null; SceneNames.Clear(); SceneLoading = null; Errors.Clear();
            Resources.Clear(); Input.Reset(); Time.Reset(); Screen.Reset(); Application.loadedLevelName = ""; QuitRequested = false;
            fixedTime = 0f; FrameCount = 0;
        }

        public static void LoadScene(string name)
        {
            if (!SceneNames.Contains(name)) SceneNames.Add(name);
            pendingScene = name;
        }
        internal static AsyncOperation LoadSceneAsync(string name)
        {
            if (!SceneNames.Contains(name)) SceneNames.Add(name);
            var op = new AsyncOperation { scene = name };
            asyncLoads.Add(op);
            return op;
        }

        // Loads a scene at once (the host's first scene).
        public static void LoadSceneNow(string name) { LoadScene(name); DoSceneLoad(); }

        public static void Step()
        {
            FrameCount++;
            Time.Advance(FrameLength);
            Input.NextFrame();
            foreach (var d in delayed.Where(d => d.time <= Time.time).ToList()) { delayed.Remove(d); Guard(d.action); }
            ForEachBehaviour(b => { if (started.Add(b)) Call(b, "Start", null); });
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTime -= Time.fixedDeltaTime;
                ForEachBehaviour(b => Call(b, "FixedUpdate", null));
                Physics2D.Step();
            }
            MouseEvents();
            ForEachBehaviour(b => { if (started.Add(b)) Call(b, "Start", null); });
            // Update goes to the behaviours started and enabled as the pass begins: one enabled
            // during it (e.g. a panel shown by a key press) waits for the next frame.
            var updating = new List<Behaviour>();
            ForEachBehaviour(b => { if (started.Contains(b)) updating.Add(b); });
            foreach (var b in updating) if (b && b.isActiveAndEnabled) Call(b, "Update", null);
            foreach (var c in coroutines.ToList())
                if (!c.done && c.steppedFrame != FrameCount && Ready(c)) StepCoroutine(c);
            ForEachBehaviour(b => { if (started.Contains(b)) Call(b, "LateUpdate", null); });
            coroutines.RemoveAll(c => c.done);
            FlushDestroys();
            foreach (var op in asyncLoads.ToList())
                if (op.allowSceneActivation && pendingScene == null) { asyncLoads.Remove(op); pendingScene = op.scene; op.isDone = true; }
            if (pendingScene != null) DoSceneLoad();
        }

        // Destroy takes effect at the end of the frame; what a scene load destroys goes before its first Update.
        static void FlushDestroys()
        {
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
        }

        public static void Quit()
        {
            foreach (var g in sceneObjects.ToList())
                foreach (var c in g.components.ToList()) if (awoken.Contains(c)) Call(c, "OnApplicationQuit", null);
            QuitRequested = true;
        }

        static void DoSceneLoad()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (var g in sceneObjects.ToList()) if (g && g.transform.parent == null && !g.keep) DestroyNow(g);
            Application.loadedLevelName = name;
            SceneLoading?.Invoke(name);
            Build(() =>
            {
                if (SceneBuilders.TryGetValue(name, out var build)) build();
                else DefaultSceneBuilder?.Invoke(name);
            });
            int index = SceneNames.IndexOf(name);
            ForEachBehaviour(b => Call(b, "OnLevelWasLoaded", index));
            FlushDestroys();
        }

        internal static void Register(GameObject g) { if (!g.isAsset) sceneObjects.Add(g); }

        internal static void Delay(float t, Action action) { delayed.Add((Time.time + t, action)); }

        static void ForEachBehaviour(Action<Behaviour> action)
        {
            foreach (var g in sceneObjects.ToList())
            {
                if (!g || !g.activeInHierarchy) continue;
                foreach (var c in g.components.ToList())
                    if (c is Behaviour b && b && b.enabled && awoken.Contains(b) && g.activeInHierarchy) action(b);
            }
        }

        // Finds a message by name, public or private, the most derived declaration winning.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
                    .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        internal static bool Call(Component c, string name, object arg)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) };
            try
            {
                var result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, name);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        static object Convert(object arg, Type type)
        {
            if (arg == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(arg)) return arg;
            try { return System.Convert.ChangeType(arg, type); } catch { return type.IsValueType ? Activator.CreateInstance(type) : null; }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
        static void Guard(Action a) { try { a(); } catch (Exception e) { Report(e); } }

        // SendMessage: every script of the object, enabled or not, as Unity does.
        internal static bool Send(GameObject g, string name, object arg)
        {
            bool any = false;
            foreach (var c in g.components.ToList()) if (c is MonoBehaviour && c) any |= Call(c, name, arg);
            return any;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (loading > 0) { awakeQueue.Add(c); return; }
            if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!c || !awoken.Add(c)) return;
            Call(c, "Awake", null);
            if (c is Behaviour b && b && b.enabled && b.gameObject.activeInHierarchy && enabledCalled.Add(b)) Call(b, "OnEnable", null);
        }

        static void FlushAwake()
        {
            if (loading > 0) return;
            while (awakeQueue.Count > 0)
            {
                var queue = awakeQueue;
                awakeQueue = new List<Component>();
                foreach (var c in queue) if (c && c.gameObject.activeInHierarchy) Wake(c);
            }
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (g.isAsset || loading > 0) return;
            foreach (var d in g.Descendants(true).ToList())
            {
                if (d.activeInHierarchy != nowActive) continue;
                foreach (var c in d.components.ToList())
                {
                    if (nowActive)
                    {
                        if (!awoken.Contains(c)) Wake(c);
                        else if (c is Behaviour b && b.enabled && enabledCalled.Add(b)) Call(b, "OnEnable", null);
                    }
                    else
                    {
                        if (enabledCalled.Remove(c)) Call(c, "OnDisable", null);
                        if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || b.gameObject.isAsset || !awoken.Contains(b) || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) { if (enabledCalled.Add(b)) Call(b, "OnEnable", null); }
            else if (enabledCalled.Remove(b)) Call(b, "OnDisable", null);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                // Its scripts all get OnDestroy while their siblings are still there, as in Unity.
                var cs = g.components.ToList();
                foreach (var c in cs) DestroyComponent(c, false);
                foreach (var c in cs) c.destroyed = true;
                g.destroyed = true;
                g.transform.parent?.children.Remove(g.transform);
                sceneObjects.Remove(g);
                if (hovered == g) hovered = null;
                if (pressed == g) pressed = null;
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool mark = true)
        {
            if (enabledCalled.Remove(c)) Call(c, "OnDisable", null);
            if (awoken.Remove(c)) Call(c, "OnDestroy", null);
            started.Remove(c);
            if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
            c.destroyed = mark;
        }

        // Instantiate: copies the hierarchy and its components' fields; references into the copy point at the copies.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serializer.CopyFields(original, copy, o => o);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            loading++;
            GameObject result;
            try
            {
                result = CloneTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) Serializer.CopyFields(from, pair.Value, o => o != null && map.TryGetValue(o, out var m) ? m : o);
                result.name = source.name + "(Clone)";
                if (parent != null) result.transform.SetParent(parent, position.HasValue);
                if (position.HasValue) result.transform.position = position.Value;
                if (rotation.HasValue) result.transform.rotation = rotation.Value;
            }
            finally { loading--; }
            FlushAwake();
            return original is GameObject ? result : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name, source.transform.GetType());
            map[source] = g;
            map[source.transform] = g.transform;
            if (source.transform is RectTransform rect) ((RectTransform)g.transform).CopyRect(rect);
            g.activeSelfField = source.activeSelfField;
            g.tagField = source.tagField;
            g.layer = source.layer;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform || !c) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = g;
                g.components.Add(copy);
                map[c] = copy;
                if (c is Behaviour b && !b.enabled) ((Behaviour)copy).enabled = false;
                ComponentAdded(copy);
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            StepCoroutine(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines) if (c.owner == (object)owner && which(c)) c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            if (c.waitFor is Coroutine other) return other.done;
            if (c.waitFor is AsyncOperation op) return op.isDone;
            return Time.time >= c.resumeAt - 1e-5f;
        }

        static void StepCoroutine(Coroutine c)
        {
            c.steppedFrame = FrameCount;
            c.waitFor = null;
            c.resumeAt = 0f;
            while (!c.done)
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); c.done = true; return; }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    case Coroutine other: c.waitFor = other; return;
                    case AsyncOperation op: c.waitFor = op; return;
                    case WaitForSeconds w: c.resumeAt = Time.time + w.seconds; return;
                    default: return;
                }
            }
        }

        // The scripts of the topmost collider under the mouse get the OnMouse* messages.
        static void MouseEvents()
        {
            var cam = Camera.main;
            GameObject over = null;
            if (cam != null)
            {
                Vector2 p = cam.ScreenToWorldPoint(Input.mousePosition);
                var hit = Physics2D.Colliders().Where(c => c.gameObject.layer != 2 && c.OverlapPoint(p))
                    .OrderBy(c => c.transform.position.z).FirstOrDefault();
                over = hit ? hit.gameObject : null;
            }
            if (hovered != over)
            {
                if (hovered) SendEnabled(hovered, "OnMouseExit");
                hovered = over;
                if (over) SendEnabled(over, "OnMouseEnter");
            }
            // The event system's pointer enter and exit go to the object under the mouse and its
            // parents: moving between an object's children is no exit from it.
            var path = new List<GameObject>();
            for (var t = over ? over.transform : null; t != null; t = t.parent) path.Add(t.gameObject);
            foreach (var g in pointed.Except(path).ToList()) SendPointer(g, "OnPointerExit");
            foreach (var g in path.Except(pointed).ToList()) SendPointer(g, "OnPointerEnter");
            pointed = path;
            if (over) SendEnabled(over, "OnMouseOver");
            if (Input.GetMouseButtonDown(0) && over) { pressed = over; SendEnabled(over, "OnMouseDown"); }
            if (pressed && Input.GetMouseButton(0)) SendEnabled(pressed, "OnMouseDrag");
            if (pressed && Input.GetMouseButtonUp(0))
            {
                var p = pressed;
                pressed = null;
                SendEnabled(p, "OnMouseUp");
                if (p == over) SendEnabled(p, "OnMouseUpAsButton");
            }
        }

        static void SendEnabled(GameObject g, string name)
        {
            foreach (var c in g.components.ToList()) if (c is MonoBehaviour b && b && b.enabled && awoken.Contains(b)) Call(b, name, null);
        }

        // Only active objects' enabled scripts get the pointer's events.
        static void SendPointer(GameObject g, string name)
        {
            // Pointer messages go by method name to any enabled script, each with a new, empty
            // PointerEventData; Unity's event system sends them only to components that implement
            // its pointer handler interfaces, as found by its raycasters.
            if (g && g.activeInHierarchy)
                foreach (var c in g.components.ToList()) if (c is MonoBehaviour b && b && b.isActiveAndEnabled && awoken.Contains(b)) Call(b, name, new EventSystems.PointerEventData());
        }

        // Trigger messages between overlapping colliders, one of them a trigger; disabled scripts get them too.
        internal static void Triggers(List<Collider2D> colliders)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Overlap is tested on the colliders' bounds boxes, so circles and rotated
                    // shapes count as touching wherever their boxes meet; Unity tests the actual
                    // shapes.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Physics2D.Overlap(a.bounds, b.bounds))
                        now.Add((a, b));
                }
            foreach (var pair in now)
            {
                string msg = touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(pair.Item1.gameObject, msg, pair.Item2);
                if (pair.Item2) Send(pair.Item2.gameObject, msg, pair.Item1);
            }
            foreach (var pair in touching)
                if (!now.Contains(pair) && pair.Item1 && pair.Item2)
                {
                    Send(pair.Item1.gameObject, "OnTriggerExit2D", pair.Item2);
                    Send(pair.Item2.gameObject, "OnTriggerExit2D", pair.Item1);
                }
            touching = now;
        }
    }
}
