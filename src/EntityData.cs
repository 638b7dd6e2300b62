using UnityEngine;

/// <summary>A kind of unit: its name and the prefab that shows it.</summary>
[System.Serializable]
public class EntityData
{
    public string name;
    public GameObject prefab;
}
