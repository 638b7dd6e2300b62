using UnityEngine;

namespace Mimenia.SDK.GUI
{
    /// <summary>The base of every element of the game's interface.</summary>
    public class GUIElementBase : MonoBehaviour
    {
    }
}
