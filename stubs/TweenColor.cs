// Stand-in for NGUI's TweenColor and EventDelegate, not NGUI's code: the tween moves its
// Graphic's colour from `from` to `to` over `duration` seconds, then runs onFinished.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TweenColor : MonoBehaviour {
    public Color from, to;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private float factor;
    private bool playing;

    public void SetStartToCurrentValue() => from = GetComponent<Graphic>().color;
    public void PlayForward() => playing = true;

    public void ResetToBeginning() {
        factor = 0f;
        GetComponent<Graphic>().color = from;
    }

    void Update() {
        if (!playing) return;
        factor = Mathf.Min(1f, factor + Time.deltaTime / duration);
        GetComponent<Graphic>().color = Color.Lerp(from, to, factor);
        if (factor < 1f) return;
        playing = false;
        foreach (EventDelegate call in onFinished.ToArray()) call.Execute();
    }
}

public class EventDelegate {
    public delegate void Callback();
    private readonly Callback callback;
    public EventDelegate(Callback _callback) => callback = _callback;
    public void Execute() => callback();
}
