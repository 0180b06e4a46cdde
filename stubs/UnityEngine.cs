// Stand-in for the Unity engine, which no registry serves: only the members that src/ calls, and a
// frame loop that a host (example/) drives. It renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

/// <summary>
/// Base of all that stands in a scene.
/// </summary>
public class Object
{
    public static implicit operator bool(Object o) => o is not null;

    public static T FindObjectOfType<T>() where T : Object => Engine.Active<T>().FirstOrDefault();
}

/// <summary>
/// An object of the scene: a name, an active flag and components, a Transform first.
/// </summary>
public class GameObject : Object
{
    public string name;
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

/// <summary>
/// A part of a GameObject.
/// </summary>
public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public T GetComponentInParent<T>()
    {
        for (var t = transform; t != null; t = t.parent)
        {
            var component = t.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        return default;
    }
}

/// <summary>
/// A component that can be turned off.
/// </summary>
public class Behaviour : Component
{
    public bool enabled = true;
}

/// <summary>
/// A script: the loop calls its Awake, Start and Update by name, and it runs coroutines.
/// </summary>
public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    internal void Call(string message) => GetType()
        .GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var coroutine = new Coroutine(routine);
        if (coroutine.Step())
        {
            Engine.coroutines.Add(coroutine);
        }
        return coroutine;
    }

    public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
}

/// <summary>
/// A running coroutine: due on a later frame, once Time.time reaches its wait.
/// </summary>
public class Coroutine
{
    private readonly IEnumerator routine;
    private float wake;
    private int frame;

    internal Coroutine(IEnumerator routine) => this.routine = routine;

    internal bool Due => Engine.frameCount > frame && Time.time >= wake;

    internal bool Step()
    {
        if (!routine.MoveNext())
        {
            return false;
        }
        frame = Engine.frameCount;
        wake = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        return true;
    }
}

/// <summary>
/// Yielded by a coroutine to wait that many seconds.
/// </summary>
public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

/// <summary>
/// Place, turn and size, in world space through the parent (scale stays local).
/// </summary>
public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1f, 1f, 1f);
    private readonly List<Transform> children = new List<Transform>();

    public Transform parent { get; private set; }
    public int childCount => children.Count;
    public Vector3 right => rotation * new Vector3(1f, 0f, 0f);
    public Vector3 forward => rotation * new Vector3(0f, 0f, 1f);

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform newParent)
    {
        Vector3 worldPosition = position;
        Quaternion worldRotation = rotation;
        parent?.children.Remove(this);
        parent = newParent;
        newParent.children.Add(this);
        position = worldPosition;
        rotation = worldRotation;
    }
}

/// <summary>
/// A point or direction; == allows the engine's small error.
/// </summary>
public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0f, 0f, 0f);
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

    public void Normalize()
    {
        float length = magnitude;
        this = length > 1e-5f ? this * (1f / length) : zero;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object other) => other is Vector3 v && this == v;
    public override int GetHashCode() => (x, y, z).GetHashCode();
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

/// <summary>
/// A rotation; Euler turns about z, then x, then y, as the engine does.
/// </summary>
public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

    public static Quaternion Euler(float x, float y, float z) =>
        Turn(0f, 1f, 0f, y) * Turn(1f, 0f, 0f, x) * Turn(0f, 0f, 1f, z);

    private static Quaternion Turn(float ax, float ay, float az, float degrees)
    {
        double half = degrees * Math.PI / 360;
        float s = (float)Math.Sin(half);
        return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        float u = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -t : t;
        var q = new Quaternion(a.x * (1f - t) + b.x * u, a.y * (1f - t) + b.y * u, a.z * (1f - t) + b.z * u, a.w * (1f - t) + b.w * u);
        float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var axis = new Vector3(q.x, q.y, q.z);
        Vector3 t = 2f * Cross(axis, v);
        return v + q.w * t + Cross(axis, t);
    }

    private static Vector3 Cross(Vector3 a, Vector3 b) =>
        new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
}

/// <summary>
/// Float maths.
/// </summary>
public static class Mathf
{
    public const float Rad2Deg = 57.29578f;

    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
}

/// <summary>
/// Random numbers.
/// </summary>
public static class Random
{
    private static readonly System.Random random = new System.Random();

    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

/// <summary>
/// The time of this frame and the length of the last one, set by the loop.
/// </summary>
public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
}

public enum KeyCode { C, R, T, Period, Slash }

/// <summary>
/// Keys and axes as the host sets them; pressed is emptied after each frame.
/// </summary>
public static class Input
{
    public static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
    public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    public static bool GetKey(KeyCode key) => pressed.Contains(key);
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}

/// <summary>
/// Hides a field in the editor; nothing here.
/// </summary>
public class HideInInspectorAttribute : Attribute
{
}

/// <summary>
/// The running program; hasQuit tells the host that Quit was called.
/// </summary>
public static class Application
{
    public static bool hasQuit { get; private set; }

    public static void Quit() => hasQuit = true;
}

public enum ForceMode { VelocityChange }

/// <summary>
/// Looks up colliders; each stands at its transform's position.
/// </summary>
public static class Physics
{
    public static Collider[] OverlapSphere(Vector3 position, float radius) =>
        Engine.Active<Collider>().Where(c => (c.transform.position - position).magnitude <= radius).ToArray();
}

/// <summary>
/// A collider, found by Physics.OverlapSphere.
/// </summary>
public class Collider : Component
{
}

/// <summary>
/// Moves its transform; the ground is the plane y = 0.
/// </summary>
public class CharacterController : Collider
{
    public bool isGrounded { get; private set; }

    public void Move(Vector3 motion)
    {
        Vector3 next = transform.position + motion;
        isGrounded = next.y <= 0f;
        next.y = Math.Max(next.y, 0f);
        transform.position = next;
    }
}

/// <summary>
/// A body that the loop moves by its velocity, with gravity, until it lies on the ground.
/// </summary>
public class Rigidbody : Component
{
    public bool isKinematic;
    public bool useGravity = true;
    public Vector3 velocity;

    public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
    {
        Vector3 away = transform.position - explosionPosition;
        float distance = away.magnitude;
        away.y += upwardsModifier;
        away.Normalize();
        velocity = velocity + away * (explosionForce * Math.Max(0f, 1f - distance / explosionRadius));
    }
}

/// <summary>
/// An effect that is playing or not.
/// </summary>
public class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

/// <summary>
/// Keeps the parameters it is given, for the host to show.
/// </summary>
public class Animator : Behaviour
{
    public readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public void SetBool(string name, bool value) => values[name] = value;
    public void SetTrigger(string name) => values[name] = true;
    public void SetInteger(string name, int value) => values[name] = value;
}

/// <summary>
/// The engine's loop: the host calls Frame once a frame.
/// </summary>
public static class Engine
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static int frameCount;

    internal static List<T> Active<T>() =>
        objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

    /// <summary>
    /// Awake, Start, Update, due coroutines, bodies; then a loaded scene is built and woken.
    /// </summary>
    public static void Frame(float deltaTime)
    {
        frameCount++;
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        Wake();
        foreach (var script in Active<MonoBehaviour>().Where(s => s.enabled && s.started))
        {
            script.Call("Update");
        }
        foreach (var coroutine in coroutines.ToList().Where(c => coroutines.Contains(c) && c.Due))
        {
            if (!coroutine.Step())
            {
                coroutines.Remove(coroutine);
            }
        }
        foreach (var body in Active<Rigidbody>().Where(b => !b.isKinematic))
        {
            if (body.useGravity)
            {
                body.velocity.y -= 9.81f * deltaTime;
            }
            Vector3 next = body.transform.position + body.velocity * deltaTime;
            if (next.y <= 0f)
            {
                next.y = 0f;
                body.velocity = Vector3.zero;
            }
            body.transform.position = next;
        }
        Input.pressed.Clear();
        if (SceneManager.pending >= 0)
        {
            objects.Clear();
            coroutines.Clear();
            int index = SceneManager.pending;
            SceneManager.pending = -1;
            SceneManager.scenes[index]();
            Wake();
        }
    }

    private static void Wake()
    {
        foreach (var script in Active<MonoBehaviour>().Where(s => !s.awoken))
        {
            script.awoken = true;
            script.Call("Awake");
        }
        foreach (var script in Active<MonoBehaviour>().Where(s => s.enabled && !s.started))
        {
            script.started = true;
            script.Call("Start");
        }
    }
}
