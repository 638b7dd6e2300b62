/*
 * Writes fixed text to the storage counter label, one value at init and another on increment.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnowSwipeAnimManager : MonoBehaviour {

    [SerializeField] Text storageCount;

	public void InitCount () {
        storageCount.text = "44/80";
    }

    public void IncrementCount() {
        storageCount.text = "45/80";
    }
}
