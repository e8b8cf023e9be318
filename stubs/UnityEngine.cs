// Stand-in for the Unity engine: only what the game's scripts, the MLAPI replacement and example/ call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class SerializeField : Attribute { }

public class Object
{
    static int count;
    readonly int id = ++count;
    public int GetInstanceID() => id;
}

public class GameObject : Object
{
    internal static List<GameObject> all = new List<GameObject>();
    internal List<Component> components = new List<Component>();
    internal string scene = SceneManager.active;
    internal bool destroyed;
    bool active = true;
    public string name, tag = "Untagged";
    public Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        all.Add(this);
        transform = AddComponent<Transform>();
    }

    public bool activeSelf => active;
    public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => active = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        if (component is MonoBehaviour behaviour) Engine.behaviours.Add(behaviour);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    /// <summary>
    /// A tag that no object has gives an empty array in this stub, unlike Unity, which throws for a
    /// tag that is not defined.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public T GetComponentInParent<T>()
    {
        for (var t = transform; t != null; t = t.parent)
            if (t.GetComponent<T>() is T found) return found;
        return default;
    }
}

public class Behaviour : Component { public bool enabled = true; }
public class MonoBehaviour : Behaviour { internal bool started; }

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition, localScale = new Vector3(1, 1, 1);

    public Vector3 position
    {
        // Only the parents' positions are added up, unlike Unity, which also applies each parent's
        // rotation and scale.
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => default;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);

    /// <summary>
    /// Each call moves a fixed fraction, deltaTime/smoothTime, of the remaining gap, unlike Unity's
    /// damped spring. For example, with smoothTime 0.1 it covers 0.02/0.1, a fifth of the gap,
    /// every frame.
    /// </summary>
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
        currentVelocity = (target - current) * (1 / smoothTime);
        return current + (target - current) * Math.Min(1, Time.deltaTime / smoothTime);
    }
}

public struct Color
{
    public float r, g, b;
    public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
    public static Color white => new Color(1, 1, 1);
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
}

public static class Time
{
    public static float time { get; internal set; }
    /// <summary>
    /// Always 0.02 in this stub, whereas Unity reports the measured frame time in Update.
    /// </summary>
    public static float deltaTime => 0.02f;
}

public enum KeyCode { UpArrow, LeftArrow, RightArrow, W }

public static class Input
{
    public static HashSet<KeyCode> held = new HashSet<KeyCode>();
    public static bool GetKey(KeyCode key) => held.Contains(key);

    /// <summary>
    /// The axis name is ignored, and the value jumps straight to -1, 0 or 1 from the arrow keys.
    /// Unity instead reads the configured axes and ramps keyboard input smoothly.
    /// </summary>
    public static float GetAxis(string axisName) => (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
}

public static class PlayerPrefs
{
    static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
    public static bool HasKey(string key) => ints.ContainsKey(key);
    public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
    public static void SetInt(string key, int value) => ints[key] = value;
}

public class Animator : Behaviour
{
    readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
    public void SetBool(string name, bool value) => bools[name] = value;
    public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
}

public class SpriteRenderer : Component { public Color color; }

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float gravityScale = 1;
    internal bool asleep;

    public void Sleep() { velocity = Vector3.zero; asleep = true; }
    public void WakeUp() => asleep = false;
    public void AddForce(Vector2 force) => velocity = (Vector3)velocity + (Vector3)force * Time.deltaTime;
}

public abstract class Collider2D : Behaviour
{
    public bool isTrigger;
    internal abstract Vector2 half { get; }
    internal Vector3 min => transform.position - (Vector3)half;
    internal Vector3 max => transform.position + (Vector3)half;
}

public class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;
    internal override Vector2 half => new Vector2(radius, radius);
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size = new Vector2(1, 1);
    internal override Vector2 half => (Vector3)size * 0.5f;
}

public static class Physics2D
{
    static IEnumerable<T> Live<T>() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

    static Collider2D[] Overlap(Vector2 a, Vector2 b) => Live<Collider2D>().Where(c => c.enabled
        && c.min.x <= Math.Max(a.x, b.x) && c.max.x >= Math.Min(a.x, b.x)
        && c.min.y <= Math.Max(a.y, b.y) && c.max.y >= Math.Min(a.y, b.y)).ToArray();

    /// <summary>
    /// The layer mask is ignored in this stub, so every enabled collider on an active object is
    /// returned. Unity filters the results by layer.
    /// </summary>
    public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask) => Overlap(pointA, pointB);

    /// <summary>
    /// The angle is ignored in this stub, so the box is always axis-aligned, unlike Unity.
    /// </summary>
    public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle) =>
        Overlap((Vector3)point - (Vector3)size * 0.5f, (Vector3)point + (Vector3)size * 0.5f);

    // Gravity, then each awake body moves; one moving down onto a solid collider stops on top of it.
    internal static void Step()
    {
        foreach (var body in Live<Rigidbody2D>().Where(b => !b.asleep))
        {
            var v = body.velocity;
            v.y -= 9.81f * body.gravityScale * Time.deltaTime;
            var move = (Vector3)v * Time.deltaTime;
            var own = body.GetComponent<Collider2D>();
            if (own != null && v.y < 0)
                foreach (var floor in Live<Collider2D>().Where(c => c != own && c.enabled && !c.isTrigger))
                    if (own.min.y >= floor.max.y && own.min.y + move.y < floor.max.y
                        && own.min.x + move.x <= floor.max.x && own.max.x + move.x >= floor.min.x)
                    {
                        move.y = floor.max.y - own.min.y;
                        v.y = 0;
                    }
            body.velocity = v;
            body.transform.position += move;
        }
    }
}

// A frame: Start once, then FixedUpdate, the physics step and Update, in the order the scripts were added.
public static class Engine
{
    internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

    public static void Frame()
    {
        var now = behaviours.ToList();
        Call(now, "Start");
        Call(now, "FixedUpdate");
        Physics2D.Step();
        Call(now, "Update");
        Time.time += Time.deltaTime;
    }

    static void Call(List<MonoBehaviour> scripts, string method)
    {
        foreach (var script in scripts.Where(s => s.enabled && s.gameObject.activeInHierarchy))
        {
            if (method == "Start" ? script.started : !script.started) continue;
            script.started = true;
            try { script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(script, null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine($"{script.GetType().Name}.{method}: {e.InnerException.GetType().Name}: {e.InnerException.Message}"); }
        }
    }
}
