using System.Collections;
using UnityEngine;

/// <summary>The look of a unit: its animator replays animationState.</summary>
public class UnitAppearance : MonoBehaviour
{
    [SerializeField] private string animationState = "idle";

    // Stops the old routine and starts on owner a loop that replays the unit's animation.
    public static void StartAnimationLoop(UnitAppearance unit, MonoBehaviour owner, ref Coroutine routine)
    {
        if (unit == null)
            return;

        owner.StopCoroutine(ref routine);
        routine = owner.StartCoroutine(unit.AnimationLoop());
    }

    private IEnumerator AnimationLoop()
    {
        Animator animator = GetComponent<Animator>();
        while (true)
        {
            animator.Play(animationState, 0);
            yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
        }
    }
}
