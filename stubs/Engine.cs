// Stand-in for the game engine's core (UnityEngine): objects, components, messages, coroutines,
// Instantiate and Destroy, and the frame loop. It draws nothing. Engine is not part of the engine's
// own surface: it is the small entry through which the example and the tests load a scene, run
// frames and move the pointer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loaded;
        internal static int next_id;
        static int frame_count;
        public static List<string> errors = new List<string>();

        /// <summary>Empties the scene and the engine's state; PlayerPrefs are read from the file, if one is named.</summary>
        public static void Reset(string prefs_file = null)
        {
            objects.Clear(); components.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear();
            touching.Clear(); errors.Clear(); iTween.tweens.Clear(); DG.Tweening.Tween.tweens.Clear();
            loaded = false; frame_count = 0;
            Time.time = Time.unscaledTime = Time.deltaTime = 0; Time.timeScale = 1;
            Input.Clear(); Handheld.vibrations = 0;
            PlayerPrefs.Open(prefs_file);
        }

        /// <summary>Loads the built scene: Awake and OnEnable for every active script, in the order of creation.</summary>
        public static void Load()
        {
            loaded = true;
            foreach (var mb in Scripts())
                if (Alive(mb)) Awaken(mb);
        }

        public static void Run(float seconds, float frame = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += frame) Frame(frame);
        }

        public static void Frame(float dt)
        {
            frame_count++;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.Next_Frame();

            foreach (var mb in Scripts())
                if (mb.awoken && !mb.started && mb.enabled && Alive(mb)) { mb.started = true; Send(mb, "Start"); }
            // FixedUpdate is sent exactly once per frame and triggers are checked once per frame,
            // whereas Unity runs both on its fixed time step, zero or more times per frame.
            foreach (var mb in Scripts())
                if (mb.started && mb.enabled && Alive(mb)) Send(mb, "FixedUpdate");
            Triggers();
            foreach (var mb in Scripts())
                if (mb.started && mb.enabled && Alive(mb)) Send(mb, "Update");

            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed) Send(i.owner, i.method);
            }
            foreach (var c in routines.ToList())
                if (!c.done && c.frame < frame_count && (c.realtime ? Time.unscaledTime : Time.time) >= c.until - 1e-5f) Step(c);
            routines.RemoveAll(c => c.done);

            iTween.Step();
            DG.Tweening.Tween.Step();
            Sweep();
        }

        public static void Press(Vector2 screen) { Input.mousePosition = screen; Input.Press(); }
        public static void Move(Vector2 screen) { Input.mousePosition = screen; }
        public static void Release() { Input.Release(); }

        /// <summary>A blank sprite of the given size in world units, in place of art.</summary>
        public static Sprite Blank_Sprite(float width, float height)
        {
            return new Sprite { bounds = new Bounds { size = new Vector3(width, height, 0) } };
        }

        /// <summary>A named asset (sound clip, skeleton data) with no content.</summary>
        public static T Asset<T>(string name) where T : Object, new()
        {
            return new T { name = name };
        }

        static IEnumerable<MonoBehaviour> Scripts()
        {
            return components.OfType<MonoBehaviour>().ToList();
        }

        internal static bool Alive(Component c)
        {
            return !c.destroyed && c.go.activeInHierarchy;
        }

        internal static void Log_Error(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string line = e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            errors.Add(line);
            Console.Error.WriteLine("error: " + line);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        internal static object Send(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
            catch (Exception e) { Log_Error(e); return null; }
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            Send(mb, "OnEnable");
        }

        // Awake (once) and OnEnable for the scripts of an object and its children that are now active.
        internal static void Wake(GameObject go)
        {
            if (!loaded || !go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Awaken(mb);
            foreach (Transform child in go.transform) Wake(child.gameObject);
        }

        internal static void Sleep(GameObject go)
        {
            // Deactivation only stops the coroutines of the object and its children; no OnDisable
            // is sent, here or on Destroy, unlike Unity.
            foreach (var c in routines)
                if (c.owner.go == go) c.done = true;
            foreach (Transform child in go.transform) Sleep(child.gameObject);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            c.id = ++next_id;
            go.components.Add(c);
            components.Add(c);
            if (loaded && go.activeInHierarchy && c is MonoBehaviour mb) Awaken(mb);
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine Start_Routine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (owner.destroyed || !owner.go.activeInHierarchy)
                throw new MissingReferenceException("Coroutine couldn't be started because the game object '" + owner.go.name + "' is inactive or destroyed");
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; return; }
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { Log_Error(e); c.done = true; return; }
            c.frame = frame_count;
            c.realtime = c.routine.Current is WaitForSecondsRealtime;
            c.until = c.routine.Current switch
            {
                WaitForSeconds w => Time.time + w.seconds,
                WaitForSecondsRealtime r => Time.unscaledTime + r.seconds,
                _ => 0
            };
        }

        internal static Coroutine Start_Routine(MonoBehaviour owner, string name, object arg, bool has_arg)
        {
            var m = Method(owner.GetType(), name);
            var routine = (IEnumerator)m.Invoke(owner, has_arg ? new[] { arg } : null);
            return Start_Routine(owner, routine, name);
        }

        // A null name stops all of the owner's coroutines.
        internal static void Stop_Routine(MonoBehaviour owner, string name)
        {
            foreach (var c in routines)
                if (c.owner == (object)owner && (name == null || c.name == name)) c.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string name, float delay)
        {
            invokes.Add((owner, name, Time.time + delay));
        }

        internal static void Cancel_Invoke(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && i.method == name);
        }

        // ---------------------------------------------------------------- Destroy

        internal static void Destroy_Later(Object obj, float delay)
        {
            doomed.Add((obj, Time.time + delay));
        }

        static void Sweep()
        {
            List<(Object obj, float at)> due;
            while ((due = doomed.Where(d => d.at <= Time.time).ToList()).Count > 0)
            {
                doomed.RemoveAll(d => d.at <= Time.time);
                foreach (var d in due)
                {
                    if (d.obj.destroyed) continue;
                    if (d.obj is GameObject go)
                    {
                        go.transform.Detach();
                        Ruin(go);
                    }
                    else if (d.obj is Component c) Ruin(c);
                }
            }
        }

        static void Ruin(GameObject go)
        {
            foreach (Transform child in go.transform) Ruin(child.gameObject);
            foreach (var c in go.components.ToList()) Ruin(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Ruin(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
            foreach (var r in routines)
                if (r.owner == (object)c) r.done = true;
            invokes.RemoveAll(i => i.owner == (object)c);
            c.destroyed = true;
            components.Remove(c);
            if (!(c is Transform)) c.go.components.Remove(c);
        }

        // ---------------------------------------------------------------- Instantiate

        internal static GameObject Clone(GameObject original, Vector3? position)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = Copy_Tree(original, null, map);
            // Only the position is applied: the rotation given to Instantiate is ignored and the
            // copy's angle is set to 0, whereas Unity uses the given rotation.
            if (position.HasValue) { copy.transform.localPosition = position.Value; copy.transform.angle = 0; }
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) Copy_Fields(from, pair.Value, map);
            Wake(copy);
            return copy;
        }

        static GameObject Copy_Tree(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(parent == null ? from.name + "(Clone)" : from.name, from.transform.GetType());
            go.tag = from.tag; go.layer = from.layer; go.active = from.active;
            map[from] = go;
            map[from.transform] = go.transform;
            var t = go.transform;
            t.localPosition = from.transform.localPosition;
            t.localScale = from.transform.localScale;
            t.angle = from.transform.angle;
            if (t is RectTransform rt) rt.anchoredPosition = ((RectTransform)from.transform).anchoredPosition;
            if (parent != null) { t._parent = parent; parent.children.Add(t); }
            foreach (var c in from.components)
                if (!(c is Transform))
                {
                    var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.go = go; nc.id = ++next_id;
                    go.components.Add(nc); components.Add(nc);
                    map[c] = nc;
                }
            foreach (Transform child in from.transform) Copy_Tree(child.gameObject, t, map);
            return go;
        }

        // The public fields, as the engine serializes them: arrays copied, references into the copied tree pointed at the copies.
        static void Copy_Fields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    // Only public fields are copied. Private fields marked for serialization keep
                    // their defaults, public non-serialized fields are copied anyway, and a List
                    // or plain class instance is shared with the original, whereas Unity gives the
                    // copy its own.
                    if (v is Array a)
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++)
                            if (na.GetValue(i) is Object o && map.TryGetValue(o, out var m)) na.SetValue(m, i);
                        v = na;
                    }
                    else if (v is Object o && map.TryGetValue(o, out var m)) v = m;
                    f.SetValue(to, v);
                }
        }

        // ---------------------------------------------------------------- 2D trigger physics

        internal static IEnumerable<BoxCollider2D> Boxes()
        {
            return components.OfType<BoxCollider2D>().Where(b => b.enabled && Alive(b));
        }

        static void Triggers()
        {
            var boxes = Boxes().ToList();
            var now = new HashSet<(int, int)>();
            var enters = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i]; var b = boxes[j];
                    if (a.go == b.go || !a.Overlaps(b)) continue;
                    var key = (Math.Min(a.id, b.id), Math.Max(a.id, b.id));
                    now.Add(key);
                    if (!touching.Contains(key)) enters.Add((a, b));
                }
            touching = now;
            // Only OnTriggerEnter2D is sent, and only for BoxCollider2D pairs on different
            // objects; Unity also sends OnTriggerStay2D and OnTriggerExit2D.
            foreach (var (a, b) in enters)
            {
                Trigger(a, b);
                Trigger(b, a);
            }
        }

        static void Trigger(Collider2D self, Collider2D other)
        {
            if (self.destroyed || other.destroyed) return;
            foreach (var mb in self.go.components.OfType<MonoBehaviour>().ToList())
                if (mb.awoken) Send(mb, "OnTriggerEnter2D", other);
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Object
    {
        string object_name = "";
        internal bool destroyed;
        internal int id;

        public virtual string name { get { return object_name; } set { object_name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool a_null = (object)a == null || a.destroyed;
            bool b_null = (object)b == null || b.destroyed;
            if (a_null || b_null) return a_null && b_null;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null) Engine.Destroy_Later(obj, t);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // The original is cast to GameObject, so passing a component throws here, whereas
            // Unity clones the component's object and returns the copied component.
            return (T)(Object)Engine.Clone((GameObject)(Object)original, null);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.components.OfType<T>().Where(c => Engine.Alive((Component)(Object)c)).ToArray();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)(Object)Engine.Clone((GameObject)(Object)original, position);
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        Transform _transform;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            id = ++Engine.next_id;
            Engine.objects.Add(this);
            _transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Engine.Attach(this, _transform);
            foreach (var t in types)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform
        {
            get
            {
                if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed");
                return _transform;
            }
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (_transform._parent == null || _transform._parent.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed");
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Wake(this);
            if (was && !activeInHierarchy) Engine.Sleep(this);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in _transform)
            {
                var found = child.go.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, c);
            return c;
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get
            {
                if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed");
                return go;
            }
        }

        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so switching it sends neither OnEnable nor OnDisable, unlike
        /// Unity's property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start_Routine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return Engine.Start_Routine(this, methodName, null, false); }
        public Coroutine StartCoroutine(string methodName, object value) { return Engine.Start_Routine(this, methodName, value, true); }
        public void StopCoroutine(string methodName) { Engine.Stop_Routine(this, methodName); }
        public void StopAllCoroutines() { Engine.Stop_Routine(this, null); }
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Engine.Cancel_Invoke(this, methodName); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done, realtime;
        internal int frame;
        internal float until;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal float angle;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 p = position, s = lossyScale;
                float a = World_Angle();
                Detach();
                _parent = value;
                if (value != null) value.children.Add(this);
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
                angle = a - (value == null ? 0 : value.World_Angle());
                position = p;
            }
        }

        internal void Detach()
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = null;
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        internal float World_Angle() { return angle + (_parent == null ? 0 : _parent.World_Angle()); }

        internal Vector3 lossyScale
        {
            get
            {
                var p = _parent == null ? Vector3.one : _parent.lossyScale;
                return new Vector3(localScale.x * p.x, localScale.y * p.y, localScale.z * p.z);
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            var local = Turn(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z), angle) + localPosition;
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            if (_parent != null) w = _parent.InverseTransformPoint(w);
            var v = Turn(w - localPosition, -angle);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : Turn(translation, World_Angle());
        }

        public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
        {
            Translate(new Vector3(x, y, z), relativeTo);
        }

        /// <summary>
        /// Only the z angle is kept: x and y rotations and the space argument are dropped, and
        /// localEulerAngles always reports 0 for x and y.
        /// </summary>
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) { angle += eulers.z; }
        public Vector3 localEulerAngles { get { return new Vector3(0, 0, ((angle % 360) + 360) % 360); } }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}
