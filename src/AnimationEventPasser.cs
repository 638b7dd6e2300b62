using System;
using UnityEngine;

/// <summary>The clip's animation event calls PassEvent, which runs OnAnimationEvent.</summary>
public class AnimationEventPasser : MonoBehaviour {
    public Action OnAnimationEvent;

    public void PassEvent() {
        OnAnimationEvent.Execute();
    }
}
