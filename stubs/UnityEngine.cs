// A stand-in for Unity, not Unity itself, written from what src/Scripts calls: no rendering, boxes for physics,
// and sound and animation print a line each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

// The host's side.
public static class Engine
{
    public static Dictionary<int, Action> scenes = new();
    public static string[] layers = new string[32];
    public static bool quit;
    internal static int pending = -1, active;
    internal static List<GameObject> all = new(), dying = new();
    internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new();
    static HashSet<(BoxCollider, BoxCollider)> touching = new();
    internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static T Set<T>(T target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
            target.GetType().GetField((string)fields[i], Any).SetValue(target, fields[i + 1]);
        return target;
    }

    public static void Prefab(GameObject prefab)
    {
        prefab.scene = false;
        prefab.children.ForEach(Prefab);
    }

    public static void Step()
    {
        if (pending >= 0)
        {
            all.Clear();
            routines.Clear();
            (active, pending) = (pending, -1);
            scenes[active]();
        }
        Time.real += 1 / 60f;
        Time.time += Time.deltaTime = Time.timeScale / 60;
        foreach (var b in Components<MonoBehaviour>().Where(b => !b.awoken))
        {
            b.awoken = true;
            b.Send("Awake");
        }
        foreach (var b in Components<MonoBehaviour>().Where(b => b.enabled && !b.started))
        {
            b.started = true;
            b.Send("Start");
        }
        for (; Time.fixedTime + Time.fixedDeltaTime <= Time.time; Time.fixedTime += Time.fixedDeltaTime)
            FixedStep();
        Send("Update");
        foreach (var r in routines.ToList())
        {
            if (!r.owner.gameObject.live || !(r.routine.Current is WaitForSeconds w && !w.done) && !r.routine.MoveNext())
                routines.Remove(r);
        }
        dying.ForEach(Remove);
        dying.Clear();
        Input.down.Clear();
    }

    static void FixedStep()
    {
        Send("FixedUpdate");
        Components<Rigidbody>().ForEach(rb => rb.transform.position += rb.velocity * Time.fixedDeltaTime);
        var boxes = Components<BoxCollider>();
        var now = new HashSet<(BoxCollider, BoxCollider)>();
        // Unlike Unity, a trigger pair here needs no Rigidbody on either side, and OnTriggerExit
        // is never sent. Solid boxes get no collision messages and pass through one another.
        foreach (var (a, b) in boxes.SelectMany((a, i) => boxes.Skip(i + 1).Select(b => (a, b))).Where(p => (p.a.isTrigger || p.b.isTrigger) && p.a.Overlaps(p.b)))
        {
            string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
            now.Add((a, b));
            a.Tell(message, b);
            b.Tell(message, a);
        }
        touching = now;
    }

    static void Send(string message) => Components<MonoBehaviour>().Where(b => b.enabled && b.started).ToList().ForEach(b => b.Send(message));

    static void Remove(GameObject o)
    {
        o.children.ForEach(Remove);
        all.Remove(o);
        o.scene = false;
    }

    internal static List<T> Components<T>() => all.Where(o => o.live).SelectMany(o => o.comps.OfType<T>()).Where(c => !(c is Collider b) || b.enabled).ToList();
}

public class Object
{
    public string name;
    public static void Destroy(GameObject obj) => Engine.dying.Add(obj);

    // Fields that point into the original point into the clone.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        Dictionary<object, object> map = new();
        var copy = Copy(original, map);
        foreach (var o in map.Values)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                foreach (var f in t.GetFields(Engine.Any | BindingFlags.DeclaredOnly).Where(f => f.GetValue(o) is Object v && map.ContainsKey(v)))
                    f.SetValue(o, map[f.GetValue(o)]);
            }
        }
        (copy.transform.position, copy.transform.rotation) = (position, rotation);
        return copy;
    }

    static GameObject Copy(GameObject o, Dictionary<object, object> map)
    {
        var copy = (GameObject)(map[o] = o.MemberwiseClone());
        copy.scene = true;
        copy.comps = o.comps.Select(c => (Component)(map[c] = c.MemberwiseClone())).ToList();
        Engine.all.Add(copy);
        o.children.ForEach(c => Copy(c, map));
        return copy;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    internal bool active = true, scene = true;
    internal List<Component> comps = new();

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        Engine.all.Add(this);
    }

    public Transform transform => (Transform)comps[0];
    public bool activeSelf => active;
    internal bool live => scene && active && (transform.parent == null || transform.parent.gameObject.live);
    internal List<GameObject> children => Engine.all.Where(o => o.transform.parent == transform).ToList();
    public void SetActive(bool value) => active = value;
    public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
    public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
    public bool CompareTag(string tag) => this.tag == tag;

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        comps.Add(c);
        return c;
    }

    /// <summary>
    /// Returns null for any unused tag, even one never defined, whereas Unity throws for an
    /// undefined tag.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.all.Where(o => o.live && o.tag == tag).ToArray();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
}

public class Behaviour : Component
{
    /// <summary>
    /// This is a plain field here, so switching it sends no OnEnable or OnDisable as Unity's
    /// enabled property does; SetActive likewise only sets a flag.
    /// </summary>
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
            Engine.routines.Add((this, routine));
    }

    internal void Send(string message, params object[] args) => GetType().GetMethod(message, Engine.Any)?.Invoke(this, args);
}

// Turns about the vertical axis only.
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
        get => new Quaternion(worldYaw);
        set => yaw = value.yaw - (parent?.worldYaw ?? 0);
    }

    public Vector3 forward
    {
        get => Turn(new Vector3(0, 0, 1), worldYaw);
        set => rotation = value.x == 0 && value.z == 0 ? rotation : new Quaternion(MathF.Atan2(value.x, value.z));
    }

    public Vector3 right => Turn(new Vector3(1, 0, 0), worldYaw);
    public void LookAt(Transform target) => forward = target.position - position;
    static Vector3 Turn(Vector3 v, float a) => new(v.x * MathF.Cos(a) + v.z * MathF.Sin(a), v.y, v.z * MathF.Cos(a) - v.x * MathF.Sin(a));
}

public class WaitForSeconds
{
    internal float until;
    public WaitForSeconds(float seconds) => until = Time.time + seconds;
    internal virtual bool done => Time.time >= until;
}

public class WaitForSecondsRealtime : WaitForSeconds
{
    public WaitForSecondsRealtime(float time) : base(0) => until = Time.real + time;
    internal override bool done => Time.real >= until;
}

public enum ForceMode
{
    VelocityChange
}

/// <summary>
/// Unlike Unity's Rigidbody, this one has no mass, gravity or drag. Velocity changes only through
/// AddForce or direct writes, and each FixedStep moves the transform by it.
/// </summary>
public class Rigidbody : Component
{
    public Vector3 velocity;
    public Vector3 position => transform.position;
    public void MovePosition(Vector3 position) => transform.position = position;
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
}

public class Collider : Behaviour
{
    public bool isTrigger;

    // To its object and that of the nearest Rigidbody above it.
    internal void Tell(string message, Collider other)
    {
        foreach (var o in new[] { gameObject, GetComponentInParent<Rigidbody>()?.gameObject }.Distinct().Where(o => o != null))
            o.comps.OfType<MonoBehaviour>().ToList().ForEach(b => b.Send(message, other));
    }
}

public class BoxCollider : Collider
{
    public Vector3 size = new(1, 1, 1);
    internal float Low(int axis) => transform.position[axis] - size[axis] / 2;
    internal bool Overlaps(BoxCollider other) => Enumerable.Range(0, 3).All(i => Low(i) < other.Low(i) + other.size[i] && other.Low(i) < Low(i) + size[i]);
}

public record struct Ray(Vector3 origin, Vector3 direction);

public record struct RaycastHit(Vector3 point);

public record struct LayerMask(int value)
{
    public static int NameToLayer(string layerName) => Array.IndexOf(Engine.layers, layerName);
}

public static class Physics
{
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, LayerMask layerMask)
    {
        hitInfo = default;
        bool found = false;
        foreach (var c in Engine.Components<BoxCollider>().Where(c => (layerMask.value >> c.gameObject.layer & 1) != 0))
        {
            // Because near starts at 0, a box containing the ray's origin is hit at distance 0,
            // whereas Unity's Raycast skips colliders the ray starts inside.
            float near = 0, far = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                float a = (c.Low(i) - ray.origin[i]) / ray.direction[i], b = (c.Low(i) + c.size[i] - ray.origin[i]) / ray.direction[i];
                (near, far) = (Math.Max(near, Math.Min(a, b)), Math.Min(far, Math.Max(a, b)));
            }
            if (near < far)
            {
                (maxDistance, found) = (near, true);
                hitInfo.point = ray.origin + ray.direction * near;
            }
        }
        return found;
    }
}

public class SerializeField : Attribute
{
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => new(0, 0, 0);
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public float magnitude => MathF.Sqrt(Dot(this, this));
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
    public void Normalize() => this = normalized;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) => vector.magnitude > maxLength ? vector.normalized * maxLength : vector;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

// A turn about the vertical axis, in radians.
public record struct Quaternion(float yaw);

public static class Mathf
{
    public const float Infinity = float.PositiveInfinity;
}

public static class Random
{
    static readonly System.Random random = new();
    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

public static class Time
{
    /// <summary>
    /// Time advances only in Engine.Step, by a fixed 1/60 s per frame with deltaTime scaled by
    /// timeScale, not by measured frame time as in Unity.
    /// </summary>
    public static float time, deltaTime, timeScale = 1, fixedDeltaTime = 0.02f, fixedTime;
    internal static float real;
}

public enum KeyCode
{
    Escape,
    Mouse0,
    LeftShift,
    Space
}

public static class Input
{
    public static Dictionary<string, float> axes = new();
    public static HashSet<KeyCode> down = new();
    public static Vector3 mousePosition;
    /// <summary>
    /// Returns the stored value at once, or 0 for an unknown axis, whereas Unity smooths keyboard
    /// axes and throws for an axis that is not set up.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
}

// Looks straight down from its position plus (x, 0, y).
public class Camera : Behaviour
{
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    public Ray ScreenPointToRay(Vector3 pos) => new(transform.position + new Vector3(pos.x, 0, pos.y), new Vector3(0, -1, 0));
}

public class Animator : Behaviour
{
    readonly Dictionary<string, float> floats = new();
    public void SetTrigger(string name) => Console.WriteLine("[anim] " + name);
    public float GetFloat(string name) => floats.GetValueOrDefault(name);
    /// <summary>
    /// Stores the value at once and ignores dampTime and deltaTime, which Unity uses to ease the
    /// parameter toward it.
    /// </summary>
    public void SetFloat(string name, float value, float dampTime, float deltaTime) => floats[name] = value;
}

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float pitch = 1;
    public bool isPlaying;

    public void Play()
    {
        isPlaying = true;
        PlayOneShot(clip);
    }

    public void Pause() => isPlaying = false;
    public void PlayOneShot(AudioClip clip) => PlayClipAtPoint(clip, transform.position);
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("[audio] " + clip.name);
}

public class CanvasGroup : Behaviour
{
    public float alpha = 1;
}

public class ParticleSystem : Component
{
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Application
{
    public static void Quit() => Engine.quit = true;
}
