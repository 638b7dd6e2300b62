/*
 * An empty component; Scene adds it to the cow prefab.
 */
using UnityEngine;

public class ClickerObject : MonoBehaviour
{
}
