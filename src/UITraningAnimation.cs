/*
 * Tutorial animation window. PlayAnim picks a state and opens the window. OnOpen shows the
 * animator listed for that state, plays the clip of the same name and disables OK. OK is enabled
 * by an AnimationEventPasser event, or by a timed coroutine if the animator has none. TryClose
 * refuses to close while OK is disabled.
 */
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UITraningAnimation : WindowBase
{
	public Button OkButton;
    [SerializeField] Animator okAnimator;
    [SerializeField] TraningAnimation[] animatorList;
    [SerializeField] Text titleText;

    private TraningAnimationEnum _currentState = TraningAnimationEnum.sowFields;
    

    /// <summary>
    /// Returns the animator of the first entry whose state matches, or null.
    /// </summary>
    private Animator currentAnimator {
        get {
            foreach(TraningAnimation anim in animatorList) {
                if (anim.State.Equals(_currentState))
                    return anim.Animation;
            }
            return null;
        }
    }

    protected override bool TryClose() {
        return OkButton.enabled;
    }

    public override void OnClose()
	{
        foreach (TraningAnimation anim in animatorList) {
            anim.Animation.gameObject.SetActive(false);
        }

		OkButton.onClick.RemoveAllListeners();
        StopAllCoroutines();

		base.OnClose();
	}

	public override void OnOpen()
	{
		OkButton.onClick.AddListener(Close);
		OkButton.enabled = false;
        okAnimator.Play("off");

        Animator _anim = currentAnimator;

        _anim.gameObject.SetActive(true);
        _anim.CrossFade(_currentState.ToString(), 0);
        AnimationEventPasser _passer = _anim.GetComponent<AnimationEventPasser>();
        if (_passer != null) {
            _passer.OnAnimationEvent = ResetOkButton;
        } else {
            StartCoroutine(ResetOkButtonTimed(_anim));
        }
        titleText.text = Language.Get(_currentState.ToString());
        base.OnOpen();
	}

    private IEnumerator ResetOkButtonTimed(Animator _anim) {
        // Waits one frame so the clip started by CrossFade is the one measured, then unlocks OK
        // 1.2 seconds before that clip ends.
        yield return null;
        yield return new WaitForSeconds(_anim.GetCurrentAnimatorStateInfo(0).length - 1.2f);
        ResetOkButton();
    }

    private void ResetOkButton() {
        // The guard makes repeat calls from the event, the timer or a skip harmless.
        if (OkButton.enabled)
            return;

        OkButton.enabled = true;
        okAnimator.Play("on", 0);
    }

    public void PlayAnim(TraningAnimationEnum anim, bool _canSkip = false) {
        _currentState = anim;
        Open();
        // Skippable animations unlock OK right after opening.
        if (_canSkip)
            ResetOkButton();
    }
}
