using UnityEngine;
using UnityEngine.UI;

/// <summary>Shows seconds left as the fill of a bar against its maximum.</summary>
public class UITimeSlider : MonoBehaviour {
    [SerializeField] private Image fill;
    [SerializeField] private int maximum = 3600;

    public int Value {
        set { fill.fillAmount = Mathf.Clamp01((float) value / maximum); }
    }
}
