/*
 * Items are looked up by id through the indexer of the instance set in Awake; an unknown id gives
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Item {
    public int id;
    public Sprite icon;
}

public class ItemDatabase : MonoBehaviour {
    public static ItemDatabase instance;

    [SerializeField] private List<Item> items = new List<Item>();

    public Item this[int id] {
        get { return items.Find(item => item.id == id); }
    }

    void Awake() {
        instance = this;
    }
}
