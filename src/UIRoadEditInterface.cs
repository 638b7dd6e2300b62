using UnityEngine;

/// <summary>The road editor's window. While it is open, taps on the backdrop go to the map.</summary>
public class UIRoadEditInterface : Mimenia.SDK.GUI.WindowBase
{
    public static UIRoadEditInterface Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }
}
