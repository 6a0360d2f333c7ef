// A stand-in for Unity's engine core, not Unity itself: scene objects, components, the frame loop,
// coroutines, trigger boxes and scene loading, written from what src/Scripts calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host's side: scenes by build index, layer names, serialized fields, prefabs and one frame of 1/60 s.
    public static class Engine
    {
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static string[] layers = new string[32];
        public static bool quit;
        internal static int pending = -1, active, frame;
        internal static List<GameObject> all = new List<GameObject>();
        internal static List<GameObject> dying = new List<GameObject>();
        internal static List<(MonoBehaviour owner, IEnumerator routine, int frame)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Set<T>(T target, params object[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2)
            {
                target.GetType().GetField((string)fields[i], Any).SetValue(target, fields[i + 1]);
            }
            return target;
        }

        public static GameObject Prefab(GameObject prefab)
        {
            prefab.scene = false;
            foreach (var child in prefab.children)
            {
                Prefab(child);
            }
            return prefab;
        }

        public static void Step()
        {
            if (pending >= 0)
            {
                all.Clear();
                routines.Clear();
                touching.Clear();
                active = pending;
                pending = -1;
                scenes[active]();
            }
            frame++;
            Time.real += 1 / 60f;
            Time.deltaTime = Time.timeScale / 60;
            Time.time += Time.deltaTime;
            foreach (var b in Live().Where(b => !b.awoken))
            {
                b.awoken = true;
                b.Send("Awake");
            }
            foreach (var b in Live().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                FixedStep();
            }
            foreach (var b in Live().Where(b => b.enabled && b.started))
            {
                b.Send("Update");
            }
            foreach (var r in routines.ToList())
            {
                if (!r.owner.gameObject.live)
                {
                    routines.Remove(r);
                }
                else if (r.frame < frame && !(r.routine.Current is WaitForSeconds w && !w.done) && !r.routine.MoveNext())
                {
                    routines.Remove(r);
                }
            }
            dying.ForEach(Remove);
            dying.Clear();
            Input.down.Clear();
        }

        static void FixedStep()
        {
            foreach (var b in Live().Where(b => b.enabled && b.started))
            {
                b.Send("FixedUpdate");
            }
            foreach (var rb in Components<Rigidbody>())
            {
                rb.transform.position += rb.velocity * Time.fixedDeltaTime;
            }
            var boxes = Colliders();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var (a, b) = (boxes[i], boxes[j]);
                    if ((a.isTrigger || b.isTrigger) && a.Overlaps(b))
                    {
                        string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                        now.Add((a, b));
                        a.Tell(message, b);
                        b.Tell(message, a);
                    }
                }
            }
            touching = now;
        }

        static void Remove(GameObject o)
        {
            foreach (var child in o.children)
            {
                Remove(child);
            }
            all.Remove(o);
            o.scene = false;
        }

        internal static List<T> Components<T>() => all.Where(o => o.live).SelectMany(o => o.comps.OfType<T>()).ToList();
        internal static List<BoxCollider> Colliders() => Components<BoxCollider>().Where(c => c.enabled).ToList();
        static List<MonoBehaviour> Live() => Components<MonoBehaviour>();
    }

    public class Object
    {
        public string name;

        public static void Destroy(GameObject obj) => Engine.dying.Add(obj);

        // Clones the object with its children and components; fields that point into the original point into the clone.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            var copy = Copy(original, map);
            foreach (var o in map.Values)
            {
                for (var t = o.GetType(); t != null; t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Engine.Any | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(o) is Object v && map.TryGetValue(v, out var c))
                        {
                            f.SetValue(o, c);
                        }
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject o, Dictionary<object, object> map)
        {
            var copy = (GameObject)o.MemberwiseClone();
            map[o] = copy;
            copy.scene = true;
            copy.comps = o.comps.Select(c => (Component)(map[c] = c.MemberwiseClone())).ToList();
            Engine.all.Add(copy);
            foreach (var child in o.children)
            {
                Copy(child, map);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, scene = true;
        internal List<Component> comps = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.all.Add(this);
        }

        public Transform transform => (Transform)comps[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool live => scene && activeInHierarchy;
        internal List<GameObject> children => Engine.all.Where(o => o.transform.parent == transform).ToList();

        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            comps.Add(c);
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.all.Where(o => o.live && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs the routine to its first yield; the frame resumes it once its wait is over.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.routines.Add((this, routine, Engine.frame));
            }
        }

        // Messages are found by name, private ones too.
        internal void Send(string message, params object[] args) => GetType().GetMethod(message, Engine.Any)?.Invoke(this, args);
    }

    // Yaw-only: the game is seen from above, so turning is about the vertical axis alone.
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        float yaw;

        float worldYaw => yaw + (parent?.worldYaw ?? 0);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Turn(localPosition, parent.worldYaw);
            set => localPosition = parent == null ? value : Turn(value - parent.position, -parent.worldYaw);
        }

        public Quaternion rotation
        {
            get => new Quaternion { yaw = worldYaw };
            set => yaw = value.yaw - (parent?.worldYaw ?? 0);
        }

        public Vector3 forward
        {
            get => Turn(new Vector3(0, 0, 1), worldYaw);
            set
            {
                if (value.x != 0 || value.z != 0)
                {
                    rotation = new Quaternion { yaw = (float)Math.Atan2(value.x, value.z) };
                }
            }
        }

        public Vector3 right => Turn(new Vector3(1, 0, 0), worldYaw);

        public void LookAt(Transform target) => forward = target.position - position;

        static Vector3 Turn(Vector3 v, float a) => new Vector3(v.x * MathF.Cos(a) + v.z * MathF.Sin(a), v.y, v.z * MathF.Cos(a) - v.x * MathF.Sin(a));
    }

    public class WaitForSeconds
    {
        internal float until;

        public WaitForSeconds(float seconds)
        {
            until = Time.time + seconds;
        }

        internal virtual bool done => Time.time >= until;
    }

    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(0)
        {
            until = Time.real + time;
        }

        internal override bool done => Time.real >= until;
    }
}
