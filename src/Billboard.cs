using UnityEngine;

/// <summary>A unit's component; the copies that windows show disable it.</summary>
public class Billboard : MonoBehaviour
{
}
