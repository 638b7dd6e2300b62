// Stand-in for the Unity engine's built-in components and assets, not Unity's code: nothing is
// drawn, simulated or imported.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine;

public enum TransparencySortMode { Default, Orthographic }

public enum DepthTextureMode { None, Depth }

public class Camera : Behaviour {
    public TransparencySortMode transparencySortMode;
    public DepthTextureMode depthTextureMode = DepthTextureMode.Depth;
}

public class Collider : Component {
    public bool enabled = true;
}

public class BoxCollider : Collider { }

/// <summary>Holds the state now playing; the clip lengths come from the scene.</summary>
public class Animator : Behaviour {
    public Dictionary<string, float> clipLengths = new Dictionary<string, float>();
    private string state;
    private float startTime;

    public void Play(string _stateName, int _layer = -1) {
        state = _stateName;
        startTime = Time.time;
    }

    public void CrossFade(string _stateName, float _transitionDuration) => Play(_stateName);

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int _layerIndex) {
        clipLengths.TryGetValue(state ?? "", out float length);
        return new AnimatorStateInfo { state = state, length = length, normalizedTime = length > 0f ? (Time.time - startTime) / length : 0f };
    }
}

public struct AnimatorStateInfo {
    internal string state;
    public float length, normalizedTime;
    public bool IsName(string _name) => state == _name;
}

public struct Keyframe {
    public float time, value;
    public Keyframe(float _time, float _value) { time = _time; value = _value; }
}

/// <summary>Evaluates linearly between its keys, held flat beyond the ends.</summary>
public class AnimationCurve {
    public Keyframe[] keys;
    public AnimationCurve(params Keyframe[] _keys) => keys = _keys;

    public float Evaluate(float _time) {
        int i = 0;
        while (i < keys.Length - 1 && _time > keys[i].time) i++;
        if (i == 0) return keys[0].value;
        return Mathf.Lerp(keys[i - 1].value, keys[i].value, (_time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
    }
}

public class Sprite : Object { }

public class Material : Object { }

public class TextAsset : Object {
    public string text { get; internal set; }
}

/// <summary>Loads text assets from the Resources folder that the build copies beside the program.</summary>
public static class Resources {
    public static T Load<T>(string _path) where T : Object {
        string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", _path + ".txt");
        return File.Exists(file) ? new TextAsset { name = _path, text = File.ReadAllText(file) } as T : null;
    }
}
