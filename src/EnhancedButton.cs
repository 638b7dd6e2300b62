using System.Collections;
using UnityEngine;

/// <summary>Draws the eye to its button with a short scale pump.</summary>
public class EnhancedButton : MonoBehaviour {
    private const float pumpTime = 0.3f;
    private const float pumpScale = 1.2f;

    public void Pump() {
        // A hidden button has nothing to show.
        if (!isActiveAndEnabled)
            return;

        StopAllCoroutines();
        StartCoroutine(PumpRoutine());
    }

    private IEnumerator PumpRoutine() {
        for (float t = 0f; t < pumpTime; t += Time.deltaTime) {
            float scale = 1f + (pumpScale - 1f) * (1f - Mathf.Abs(2f * t / pumpTime - 1f));
            transform.localScale = new Vector3(scale, scale, 1f);
            yield return null;
        }
        transform.localScale = Vector3.one;
    }
}
