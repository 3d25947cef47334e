// Stand-in for Unity's player loop: the one static world of objects, the lifecycle messages sent
// by reflection (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, also private),
// coroutines and invokes, mouse and trigger messages, Destroy at the end of the frame, Instantiate
// with references inside the copied hierarchy remapped, and the scene swap. An exception in a
// message or coroutine is logged and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class World
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float at, rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        internal static int layingOut;
        static readonly List<Component> deferred = new List<Component>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static GameObject pressed;
        internal static readonly List<string> log = new List<string>();
        internal static readonly List<string> errors = new List<string>();
        internal static readonly List<string> sounds = new List<string>();
        internal static bool quit;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return methods[(t, name)] = m;
        }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            string line = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
            errors.Add(line);
            log.Add(line);
        }

        /// <summary>Sends a message to one behaviour; a returned IEnumerator runs as a coroutine.</summary>
        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null || mb.destroyed) return;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (Exception e) { LogException(e); }
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.enabled && !mb.destroyed && go.activeInHierarchy) Send(mb, message, args);
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToList())
                foreach (var g in Subtree(c.gameObject)) yield return g;
        }

        internal static void Added(Component c)
        {
            if (layingOut > 0) { deferred.Add(c); return; }
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.onEnabled && mb.gameObject.activeInHierarchy && !mb.destroyed) { mb.onEnabled = true; Send(mb, "OnEnable"); }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (layingOut > 0) return;
            foreach (var g in Subtree(go).ToList())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive && g.activeInHierarchy) Wake(mb);
                    else if (!nowActive) { Sleep(mb); mb.StopAllCoroutines(); }
                }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.gameObject.activeInHierarchy || layingOut > 0) return;
            if (mb.enabled) Wake(mb); else Sleep(mb);
        }

        /// <summary>Lays out objects with Awake held back until all are made, as a scene loads.</summary>
        internal static void LayOut(Action build)
        {
            layingOut++;
            try { build(); }
            finally { layingOut--; }
            if (layingOut > 0) return;
            var list = deferred.ToList();
            deferred.Clear();
            foreach (var c in list)
                if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        static IEnumerable<MonoBehaviour> Live() =>
            objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
                   .Where(m => m.enabled && m.awoken && !m.destroyed).ToList();

        // ---- Destroy and Instantiate ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            doomed.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = Subtree(go).ToList();
                foreach (var g in all)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (g.activeInHierarchy) Sleep(mb);
                        if (mb.awoken) Send(mb, "OnDestroy");
                        mb.StopAllCoroutines();
                    }
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is skipped silently here; Unity also keeps the Transform
                // but logs an error that it can't be destroyed.
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    if (mb.gameObject.activeInHierarchy) Sleep(mb);
                    if (mb.awoken) Send(mb, "OnDestroy");
                    mb.StopAllCoroutines();
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            LayOut(() =>
            {
                GameObject copy = CopyTree(src, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                copy.name = src.name + "(Clone)";
            });
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, active = src.active };
            map[src] = g;
            if (src.transform is RectTransform) g.AddComponent<RectTransform>();
            map[src.transform] = g.transform;
            foreach (var c in src.components.Skip(1))
            {
                if (c.destroyed) continue;
                map[c] = g.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)map[c]).enabled = b.enabled;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.parentT = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static readonly Assembly engine = typeof(World).Assembly;

        /// <summary>
        /// Copies what Unity would serialize: every field of the engine's own components, the
        /// public and [SerializeField] fields of the game's; references into the copied hierarchy
        /// point at the copies.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool own = t.Assembly == engine;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly) continue;
                    if (typeof(Transform).IsAssignableFrom(t) && (f.Name == "parentT" || f.Name == "children")) continue;
                    if (!own && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    object v = f.GetValue(from);
                    f.SetValue(to, Remap(v, map, f.FieldType, own));
                }
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map, Type type, bool own)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map, null, own), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(Remap(x, map, null, own));
                    return list;
                // A dictionary in a game field comes out null on the copy here, while Unity, which
                // does not serialize dictionaries, leaves the copy's field as its own constructor
                // and field initializers set it.
                case IDictionary _ when !own: return null;
                // Anything else, including an instance of a game's serializable class, is shared
                // by reference between original and copy here; Unity serializes such objects by
                // value, so its copy gets its own instance.
                default: return v;
            }
        }

        // ---- The frame ----

        internal static float deltaTime = 0.02f;

        internal static void Frame()
        {
            if (quit) return;
            Time.frameCount++;
            // Time advances by the fixed World.deltaTime step times timeScale, not by real elapsed
            // time as in Unity: with 0.02 and timeScale 1, fifty frames make one second, and
            // timeScale 0 stops Time.time.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var mb in Live()) if (!mb.started && mb.enabled && !mb.destroyed) { mb.started = true; Send(mb, "Start"); }
            Triggers();
            Pointer();
            foreach (var mb in Live()) if (mb.started) Send(mb, "Update");
            foreach (var inv in invokes.ToList())
            {
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time + 1e-5f < inv.at) continue;
                if (inv.rate > 0) inv.at += inv.rate; else invokes.Remove(inv);
                if (inv.target.gameObject.activeInHierarchy || inv.rate <= 0) Send(inv.target, inv.method);
            }
            foreach (var c in objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).SelectMany(m => m.coroutines).ToList())
                if (!c.done && c.steppedFrame != Time.frameCount && c.Ready()) c.Step();
            foreach (var mb in Live()) if (mb.started) Send(mb, "LateUpdate");
            foreach (var d in doomed.ToList())
                if (d.at <= Time.time + 1e-5f) { doomed.Remove(d); DestroyNow(d.obj); }
            SceneManager.EndOfFrame();
            Input.EndOfFrame();
        }

        /// <summary>
        /// Only OnMouseDown, OnMouseDrag and OnMouseUp are sent, to the first object RaycastAll
        /// finds under the pointer; Unity also sends OnMouseEnter, OnMouseOver, OnMouseExit and
        /// OnMouseUpAsButton.
        /// </summary>
        static void Pointer()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Camera cam = Camera.main;
                pressed = null;
                if (cam != null)
                {
                    Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
                    var hits = Physics2D.RaycastAll(p, Vector2.zero);
                    if (hits.Length > 0) pressed = hits[0].collider.gameObject;
                }
                if (pressed != null) SendToObject(pressed, "OnMouseDown");
            }
            else if (Input.held && pressed != null && !pressed.destroyed) SendToObject(pressed, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                if (!pressed.destroyed) SendToObject(pressed, "OnMouseUp");
                pressed = null;
            }
        }

        /// <summary>
        /// Only OnTriggerEnter2D is sent, once as a pair starts to overlap; Unity also sends
        /// OnTriggerStay2D while it overlaps and OnTriggerExit2D when it parts, and tests the
        /// shapes rather than these boxes.
        /// </summary>
        static void Triggers()
        {
            var all = Physics2D.Enabled().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (!a.Bounds().Overlaps(b.Bounds())) continue;
                    var key = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                    if (!b.destroyed && !a.destroyed) SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>Destroys every object not kept across loads, as a new scene replaces the old.</summary>
        internal static void ClearScene()
        {
            foreach (var g in objects.Where(g => g.transform.parentT == null && !g.keptOnLoad).ToList()) DestroyNow(g);
            doomed.RemoveAll(d => d.obj.destroyed);
            pressed = null;
        }

        internal static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parentT == null).ToList()) DestroyNow(g);
            objects.Clear(); invokes.Clear(); doomed.Clear(); deferred.Clear(); touching.Clear();
            log.Clear(); errors.Clear(); sounds.Clear();
            pressed = null; quit = false; layingOut = 0;
            Time.time = 0; Time.frameCount = 0; Time.timeScale = 1;
            Input.Reset();
            SceneManager.Reset();
        }
    }
}
