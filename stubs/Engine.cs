// A stand-in for the Unity engine, not the engine: objects, frames, coroutines, input, settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool dead;
    public virtual string name { get; set; }
    static bool Alive(Object o) => (object)o != null && !o.dead;
    public static implicit operator bool(Object o) => Alive(o);
    // A destroyed object equals null, as in Unity.
    public static bool operator ==(Object a, Object b) => Alive(a) ? (object)a == b : !Alive(b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object o)
    {
        // Only a GameObject is handled: it and all its descendants, with their components, count
        // as null from this call on. Unity also destroys a lone Component and waits until the end
        // of the frame.
        if (o is GameObject g)
            foreach (var x in Host.objects.Where(x => x.transform.IsChildOf(g.transform)))
                x.comps.Append<Object>(x).ToList().ForEach(d => d.dead = true);
    }

    /// <summary>
    /// A Component passed here fails the cast and throws, while Unity keeps that component's
    /// object.
    /// </summary>
    public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;
    public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() => Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().ToArray();
}

public sealed class GameObject : Object
{
    public int layer;
    public readonly Transform transform;
    internal bool active = true, kept;
    internal List<Component> comps = new();

    public GameObject(string name) { this.name = name; Host.objects.Add(this); transform = AddComponent<Transform>(); }

    public bool activeInHierarchy => !dead && active && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
    /// <summary>
    /// No OnEnable or OnDisable runs here, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => active = value;
    public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    /// <summary>
    /// A name containing "/" is compared whole, while Unity reads it as a path.
    /// </summary>
    public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    Component AddComponent(Type type)
    {
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (!comps.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
        var c = (Component)Activator.CreateInstance(type);
        c.gameObject = this;
        comps.Add(c);
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponentsInChildren<T>() => Object.FindObjectsOfType<T>().Where(c => (c as Component).transform.IsChildOf(transform)).ToArray();
}

public class Transform : Component
{
    Transform p;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    // Setting the parent keeps the world position and rotation.
    public Transform parent { get => p; set { var (pos, rot) = (position, rotation); p = value; position = pos; rotation = rot; } }
    public Vector3 position
    {
        get => p ? p.position + p.rotation * localPosition : localPosition;
        set => localPosition = p ? Quaternion.Inverse(p.rotation) * (value - p.position) : value;
    }
    public Quaternion rotation
    {
        get => p ? p.rotation * localRotation : localRotation;
        set => localRotation = p ? Quaternion.Inverse(p.rotation) * value : value;
    }
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;
    public bool IsChildOf(Transform t) => this == t || p && p.IsChildOf(t);
}

public class Behaviour : Component { public bool enabled = true; }

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    // Unity's messages (Awake, Start, Update, ...) are called by name.
    internal void Call(string method, params object[] args) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var c = new Coroutine { owner = this, routine = routine };
        Host.coroutines.Add(c);
        c.Step(); // runs at once up to its first yield
        return c;
    }

    public void Invoke(string method, float delay) => StartCoroutine(Delay(method, new WaitForSeconds(delay)));
    IEnumerator Delay(string method, WaitForSeconds delay) { yield return delay; Call(method); }
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal object wait;
    internal bool done;
    internal void Step() => (done, wait) = (!routine.MoveNext(), routine.Current);
    internal bool Ready => wait == null || wait is WaitForSeconds w && Time.time >= w.until || wait is WaitUntil u && u.predicate() || wait is Coroutine c && c.done;
}

/// <summary>
/// The end time is fixed when the object is made, so a reused instance does not wait again, unlike
/// Unity.
/// </summary>
public class WaitForSeconds { internal float until; public WaitForSeconds(float seconds) => until = Time.time + seconds; }
public class WaitUntil { internal Func<bool> predicate; public WaitUntil(Func<bool> predicate) => this.predicate = predicate; }
public class WaitForEndOfFrame { }
public class AsyncOperation { internal string scene; public float progress; public bool isDone; }
public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
public class HideInInspector : Attribute { }
public class RequireComponent : Attribute { internal Type type; public RequireComponent(Type type) => this.type = type; }

// Plays Unity's part for the start and the tests: scenes, frames and the input device.
public static class Host
{
    internal static List<GameObject> objects = new();
    internal static List<Coroutine> coroutines = new();
    internal static AsyncOperation loading;
    static Dictionary<string, Action> scenes = new();
    public static bool quit;

    public static void Scene(string name, Action build) => scenes[name] = build;
    public static void Press(KeyCode key) => Input.next.Add(key);
    public static void Axis(string name, float value) => Input.axes[name] = value;

    public static void Reset()
    {
        objects.ForEach(Object.Destroy);
        loading = null;
        quit = AudioListener.pause = false;
        Time.time = 0;
        Time.timeScale = 1;
        Application.targetFrameRate = -1;
        QualitySettings.vSyncCount = 0;
        QualitySettings.SetQualityLevel(2);
        PlayerPrefs.data = null;
    }

    // What DontDestroyOnLoad kept stays. Awake runs once the scene is built.
    public static void Load(string name)
    {
        objects.Where(g => !g.kept).ToList().ForEach(Object.Destroy);
        scenes[name]();
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.awoken))
        {
            b.awoken = true;
            b.Call("Awake");
        }
    }

    public static void Frame(float seconds)
    {
        // A scene load finishes at the start of a frame; LoadSceneAsync takes a few frames.
        if (loading?.progress >= 0.9f)
        {
            Load(loading.scene);
            loading.isDone = true;
            loading = null;
        }
        else if (loading != null) loading.progress = Math.Min(0.9f, loading.progress + 0.3f);

        objects.RemoveAll(g => g.dead);
        (Input.down, Input.next) = (Input.next, new());
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        Physics.Step();
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled && !b.started))
        {
            b.started = true;
            b.Call("Start");
        }
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>())
            if (b && b.enabled && b.started) b.Call("Update");
        Resume(c => c.wait is not WaitForEndOfFrame && c.Ready);
        Resume(c => c.wait is WaitForEndOfFrame);
    }

    // A coroutine stops with its object's deactivation or destruction.
    static void Resume(Func<Coroutine, bool> due)
    {
        foreach (var c in coroutines.ToList())
            if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
            else if (!c.done && due(c)) c.Step();
        coroutines.RemoveAll(c => c.done);
    }
}

public static class Time { public static float deltaTime, time, timeScale = 1; }
/// <summary>
/// Only three keys exist here, while Unity's KeyCode covers the full keyboard.
/// </summary>
public enum KeyCode { E, G, Escape }

public static class Input
{
    internal static HashSet<KeyCode> down = new(), next = new();
    internal static Dictionary<string, float> axes = new();
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    /// <summary>
    /// A value stays until it is set again and an unknown name gives 0. Unity smooths keyboard
    /// axes, gives mouse axes as movement per frame and rejects unknown names.
    /// </summary>
    public static float GetAxis(string name) => axes.GetValueOrDefault(name);
}

public enum CursorLockMode { None, Locked }
public static class Cursor { public static CursorLockMode lockState; public static bool visible = true; }

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}

/// <summary>
/// Quit only sets the flag that ends Program's command loop, while Unity closes the player.
/// </summary>
public static class Application { public static int targetFrameRate = -1; public static void Quit() => Host.quit = true; }

public static class QualitySettings
{
    public static string[] names = { "Low", "Medium", "High" };
    public static int vSyncCount;
    static int level = 2;
    public static int GetQualityLevel() => level;
    public static void SetQualityLevel(int index) => level = index;
}

// Kept in the user's config folder, so that settings last from one run to the next.
public static class PlayerPrefs
{
    internal static Dictionary<string, string> data;
    static string path => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "horror-game", "prefs.txt");
    static Dictionary<string, string> prefs => data ??= File.Exists(path) ? File.ReadLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new();
    public static int GetInt(string key, int fallback = 0) => prefs.TryGetValue(key, out var v) ? int.Parse(v) : fallback;
    public static float GetFloat(string key, float fallback = 0) => prefs.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : fallback;
    /// <summary>
    /// Values reach the file only through Save, while Unity also writes them when the application
    /// quits.
    /// </summary>
    public static void SetInt(string key, int value) => prefs[key] = value.ToString();
    public static void SetFloat(string key, float value) => prefs[key] = value.ToString(CultureInfo.InvariantCulture);

    public static void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllLines(path, prefs.Select(p => p.Key + "\t" + p.Value));
    }
}
