using System;
using UnityEngine;

public enum TraningAnimationEnum {
    sowFields
}

/// <summary>The animator that shows one training state.</summary>
[Serializable]
public class TraningAnimation {
    public TraningAnimationEnum State;
    public Animator Animation;
}
