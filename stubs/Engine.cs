// Stand-in for the Unity engine, not Unity's code: objects, components, their messages and
// coroutines as the game's scripts use them, simplified: no rendering, physics, input or assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine;

public class Object {
    internal bool destroyed;
    public virtual string name { get; set; }

    public static implicit operator bool(Object _object) => (object)_object != null && !_object.destroyed;

    public static void Destroy(Object _object) {
        // Destruction happens at once, with OnDisable and OnDestroy run inside this call, unlike
        // Unity, which delays destruction until after the current frame's update loop.
        if (_object) _object.OnDestroyed();
    }

    internal virtual void OnDestroyed() => destroyed = true;

    public static GameObject Instantiate(GameObject _original) {
        GameObject copy = GameObject.Copy(_original, _original.name + "(Clone)");
        copy.SetActive(_original.activeSelf);
        return copy;
    }
}

public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    private bool active = true;
    internal bool live; // activeInHierarchy as the scripts were last told of it
    public int layer;
    public Transform transform { get; private set; }
    public GameObject gameObject => this;

    public GameObject(string _name, params Type[] _components) {
        name = _name;
        transform = Array.IndexOf(_components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
        Attach(transform);
        Host.roots.Add(transform);
        live = Application.isPlaying;
        foreach (Type type in _components)
            if (type != typeof(RectTransform)) AddComponent(type);
    }

    public bool activeSelf => active;
    public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool _value) {
        active = _value;
        Refresh();
    }

    internal void Refresh() {
        bool now = Application.isPlaying && activeInHierarchy;
        if (now != live) {
            live = now;
            foreach (Component component in components.ToArray())
                if (component is MonoBehaviour behaviour) {
                    if (now) Host.Activate(behaviour);
                    else Host.Deactivate(behaviour);
                }
        }
        foreach (Transform child in transform.children.ToArray()) child.gameObject.Refresh();
    }

    public Component AddComponent(Type _type) {
        Component component = (Component)Activator.CreateInstance(_type);
        Attach(component);
        if (component is MonoBehaviour behaviour) {
            if (live) Host.Activate(behaviour);
            // The editor wakes scripts that run in edit mode as soon as they are added.
            else if (!Application.isPlaying && activeInHierarchy && _type.IsDefined(typeof(ExecuteInEditMode), true)) Host.Call(behaviour, "Awake");
        }
        return component;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public T GetComponent<T>() {
        foreach (Component component in components)
            if (component is T found) return found;
        return default(T);
    }

    public T[] GetComponentsInChildren<T>(bool _includeInactive) {
        List<T> found = new List<T>();
        Collect(found, _includeInactive);
        return found.ToArray();
    }

    private void Collect<T>(List<T> _found, bool _includeInactive) {
        if (!_includeInactive && !activeInHierarchy) return;
        foreach (Component component in components)
            if (component is T match) _found.Add(match);
        foreach (Transform child in transform.children) child.gameObject.Collect(_found, _includeInactive);
    }

    private void Attach(Component _component) {
        _component.gameObject = this;
        components.Add(_component);
    }

    internal override void OnDestroyed() {
        foreach (Transform child in transform.children.ToArray()) child.gameObject.OnDestroyed();
        foreach (Component component in components.ToArray())
            if (component != transform) component.OnDestroyed();
        transform.Siblings().Remove(transform);
        base.OnDestroyed();
    }

    // Built inactive, so that no script wakes before the whole hierarchy is copied.
    internal static GameObject Copy(GameObject _source, string _name) {
        GameObject copy = new GameObject(_name) { active = false, live = false, layer = _source.layer };
        copy.transform.localPosition = _source.transform.localPosition;
        copy.transform.localRotation = _source.transform.localRotation;
        copy.transform.localScale = _source.transform.localScale;
        foreach (Component component in _source.components)
            if (component != _source.transform) copy.Attach(component.Clone());
        foreach (Transform child in _source.transform.children) {
            GameObject childCopy = Copy(child.gameObject, child.name);
            childCopy.transform.SetParent(copy.transform, false);
            childCopy.active = child.gameObject.active;
        }
        return copy;
    }
}

public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponentsInChildren<T>(bool _includeInactive) => gameObject.GetComponentsInChildren<T>(_includeInactive);
    /// <summary>
    /// A shallow copy of every field, private ones included, so references and lists still point
    /// where the original's do, unlike Unity's Instantiate, which copies only serialized fields,
    /// duplicates serialized lists and redirects references within the copied hierarchy to the
    /// copies.
    /// </summary>
    internal virtual Component Clone() => (Component)MemberwiseClone();

    internal override void OnDestroyed() {
        gameObject.components.Remove(this);
        base.OnDestroyed();
    }
}

public class Behaviour : Component {
    private bool isEnabled = true;

    public bool enabled {
        get => isEnabled;
        set {
            if (isEnabled == value) return;
            isEnabled = value;
            if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.live) Host.Call(behaviour, value ? "OnEnable" : "OnDisable");
        }
    }

    public bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour {
    internal bool awoken, started;

    public Coroutine StartCoroutine(IEnumerator _routine) => Host.StartRoutine(this, _routine, null);

    public Coroutine StartCoroutine(string _methodName) =>
        Host.StartRoutine(this, (IEnumerator)Host.Find(GetType(), _methodName).Invoke(this, null), _methodName);

    public void StopCoroutine(Coroutine _routine) {
        if (_routine != null) _routine.done = true;
    }

    public void StopCoroutine(string _methodName) => Host.StopRoutines(this, _methodName);
    public void StopAllCoroutines() => Host.StopRoutines(this, null);

    internal override Component Clone() {
        MonoBehaviour copy = (MonoBehaviour)base.Clone();
        copy.awoken = copy.started = false;
        return copy;
    }

    internal override void OnDestroyed() {
        if (gameObject.live) Host.Deactivate(this);
        if (awoken) Host.Call(this, "OnDestroy");
        base.OnDestroyed();
    }
}

public sealed class WaitForSeconds {
    internal readonly float seconds;
    public WaitForSeconds(float _seconds) => seconds = _seconds;
}

public sealed class Coroutine {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string method;
    internal bool done;
    private object waitFor;
    private int frame;
    private float since;

    // A routine waits at least until the next frame, then for its seconds or its inner routine.
    internal bool Ready {
        get {
            if (done || Host.frame <= frame) return false;
            if (waitFor is WaitForSeconds wait) return Time.time - since >= wait.seconds - 0.0001f;
            return !(waitFor is Coroutine inner) || inner.done;
        }
    }

    internal void Resume() {
        if (!routine.MoveNext()) {
            done = true;
            return;
        }
        waitFor = routine.Current;
        frame = Host.frame;
        since = Time.time;
    }
}

/// <summary>
/// Not Unity's API: what the engine does around the scripts, for the example and the tests.
/// A scene is built while not playing; Play() wakes it and Step() runs its frames.
/// </summary>
public static class Host {
    internal static readonly List<Transform> roots = new List<Transform>();
    private static readonly List<Coroutine> routines = new List<Coroutine>();
    internal static int frame;
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>Destroys the whole scene and leaves play mode.</summary>
    public static void Reset() {
        foreach (Transform root in roots.ToArray()) Object.Destroy(root.gameObject);
        routines.Clear();
        Application.isPlaying = false;
    }

    /// <summary>Enters play mode: Awake and OnEnable on every active script.</summary>
    public static void Play() {
        Application.isPlaying = true;
        foreach (Transform root in roots.ToArray()) root.gameObject.Refresh();
    }

    /// <summary>One frame: Start where due, Update, the coroutines, LateUpdate.</summary>
    public static void Step(float _deltaTime) {
        frame++;
        Time.deltaTime = _deltaTime;
        Time.time += _deltaTime;
        // Real time advances only by the simulated step, unlike Unity, where realtimeSinceStartup
        // follows the wall clock.
        Time.realtimeSinceStartup += _deltaTime;
        List<MonoBehaviour> all = Behaviours();
        foreach (MonoBehaviour behaviour in all)
            if (!behaviour.started && behaviour.isActiveAndEnabled) {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
        Send(all, "Update");
        foreach (Coroutine routine in routines.ToArray())
            if (routine.Ready) routine.Resume();
        routines.RemoveAll(routine => routine.done);
        Send(all, "LateUpdate");
    }

    /// <summary>Steps frames of _deltaTime until _seconds have passed.</summary>
    public static void Run(float _seconds, float _deltaTime = 0.1f) {
        for (int i = (int)Math.Ceiling(_seconds / _deltaTime - 0.001f); i > 0; i--) Step(_deltaTime);
    }

    /// <summary>Sets a serialized field by name, as a scene file would.</summary>
    public static void Set(object _target, string _field, object _value) {
        for (Type type = _target.GetType(); type != null; type = type.BaseType) {
            FieldInfo field = type.GetField(_field, Members);
            if (field == null) continue;
            field.SetValue(_target, _value);
            return;
        }
        throw new MissingFieldException(_target.GetType().Name, _field);
    }

    /// <summary>A tap on the object, when its graphic takes taps.</summary>
    public static void Click(GameObject _target, Vector2 _position = default(Vector2)) {
        Graphic graphic = _target.GetComponent<Graphic>();
        if (!_target.activeInHierarchy || (graphic != null && (!graphic.raycastTarget || !graphic.isActiveAndEnabled))) return;
        foreach (Component component in _target.components.ToArray())
            if (component is IPointerClickHandler handler) handler.OnPointerClick(new PointerEventData { position = _position });
    }

    private static List<MonoBehaviour> Behaviours() {
        List<MonoBehaviour> all = new List<MonoBehaviour>();
        foreach (Transform root in roots.ToArray()) all.AddRange(root.gameObject.GetComponentsInChildren<MonoBehaviour>(false));
        return all;
    }

    private static void Send(List<MonoBehaviour> _all, string _message, params object[] _arguments) {
        foreach (MonoBehaviour behaviour in _all)
            if (behaviour.isActiveAndEnabled) Call(behaviour, _message, _arguments);
    }

    internal static void Activate(MonoBehaviour _behaviour) {
        if (!_behaviour.awoken) {
            _behaviour.awoken = true;
            Call(_behaviour, "Awake");
        }
        if (_behaviour.enabled && !_behaviour.destroyed && _behaviour.gameObject.live) Call(_behaviour, "OnEnable");
    }

    internal static void Deactivate(MonoBehaviour _behaviour) {
        if (_behaviour.awoken && _behaviour.enabled) Call(_behaviour, "OnDisable");
        StopRoutines(_behaviour, null);
    }

    // A message may be private and may stand in a base class.
    internal static MethodInfo Find(Type _type, string _name) {
        for (Type type = _type; type != typeof(MonoBehaviour); type = type.BaseType) {
            MethodInfo method = type.GetMethod(_name, Members);
            if (method != null) return method;
        }
        return null;
    }

    internal static void Call(MonoBehaviour _behaviour, string _message, params object[] _arguments) {
        MethodInfo method = Find(_behaviour.GetType(), _message);
        try {
            method?.Invoke(_behaviour, method.GetParameters().Length == 0 ? null : _arguments);
        } catch (TargetInvocationException e) {
            // Rethrows the script's own exception with its stack trace, so it leaves Step, Play or
            // whichever call sent the message, unlike Unity, which logs it and goes on with the
            // other scripts.
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    internal static Coroutine StartRoutine(MonoBehaviour _owner, IEnumerator _routine, string _method) {
        if (!_owner.gameObject.activeInHierarchy) {
            Debug.LogError("Coroutine couldn't be started because the game object '" + _owner.name + "' is inactive!");
            return null;
        }
        Coroutine routine = new Coroutine { owner = _owner, routine = _routine, method = _method };
        routines.Add(routine);
        routine.Resume();
        return routine;
    }

    internal static void StopRoutines(MonoBehaviour _owner, string _method) {
        foreach (Coroutine routine in routines)
            if (routine.owner == _owner && (_method == null || routine.method == _method)) routine.done = true;
    }
}

public class Transform : Component {
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;
    public Transform parent { get; private set; }

    public Vector3 position {
        get => parent == null ? localPosition : parent.TransformPoint(localPosition);
        set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
    }

    public Quaternion rotation {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    /// <summary>
    /// Only the parent's own scale is applied to the offset, unlike Unity, which applies the scales
    /// of all ancestors.
    /// </summary>
    private Vector3 TransformPoint(Vector3 _point) =>
        position + rotation * new Vector3(localScale.x * _point.x, localScale.y * _point.y, localScale.z * _point.z);

    public Vector3 InverseTransformPoint(Vector3 _point) {
        Vector3 local = Quaternion.Inverse(rotation) * (_point - position);
        return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
    }

    public void SetParent(Transform _parent) => SetParent(_parent, true);

    public void SetParent(Transform _parent, bool _worldPositionStays) {
        Vector3 worldPosition = position;
        Quaternion worldRotation = rotation;
        // A transform keeps its place among its siblings when its parent stays.
        if (_parent != parent) {
            Siblings().Remove(this);
            parent = _parent;
            Siblings().Add(this);
        }
        if (_worldPositionStays) {
            position = worldPosition;
            rotation = worldRotation;
        }
        gameObject.Refresh();
    }

    internal List<Transform> Siblings() => parent != null ? parent.children : Host.roots;
    public int GetSiblingIndex() => Siblings().IndexOf(this);
    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

    public void SetSiblingIndex(int _index) {
        List<Transform> siblings = Siblings();
        siblings.Remove(this);
        siblings.Insert(Math.Clamp(_index, 0, siblings.Count), this);
    }
}

/// <summary>
/// Adds nothing to Transform here, unlike Unity's, which has anchors, a pivot and a size.
/// </summary>
public class RectTransform : Transform { }

public static class Time {
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
    public static float realtimeSinceStartup { get; internal set; }
}

public static class Application {
    public static bool isPlaying { get; internal set; }
}

public static class Debug {
    public static void LogError(object _message) => Console.Error.WriteLine(_message);
}

public sealed class SerializeField : Attribute { }
public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string _header) { } }
/// <summary>
/// The required type is ignored, so adding a script does not add the component it names, unlike
/// Unity.
/// </summary>
public sealed class RequireComponent : Attribute { public RequireComponent(Type _type) { } }
public sealed class ExecuteInEditMode : Attribute { }
