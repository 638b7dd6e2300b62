/*
 * An empty MonoBehaviour base from which WindowBase derives.
 */
using UnityEngine;

namespace Mimenia.SDK.GUI
{
    public class GUIElementBase : MonoBehaviour
    {
    }
}
