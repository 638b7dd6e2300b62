using System;
using UnityEngine;

/// <summary>Moves a value at `range` every `duration` seconds, forward to `to` or in reverse to `from`.</summary>
public class FloatLinearTweener : MonoBehaviour {
	public float from, to;
	// Runs with true once forward has reached `to`, with false once reverse has reached `from`.
	public Action<bool> onFinished;

	private float value, speed;
	private Action<float> onValue;
	private bool playing, forward;

	public void Set(float _from, float _to, float _range, float _value, float _duration, Action<float> _onValue) {
		from = _from;
		to = _to;
		value = _value;
		speed = _range / _duration;
		onValue = _onValue;
	}

	public void PlayForward() {
		playing = forward = true;
	}

	public void PlayReverse() {
		playing = true;
		forward = false;
	}

	void Update() {
		if (!playing) {
			return;
		}
		float target = forward ? to : from;
		value = Mathf.MoveTowards(value, target, speed * Time.deltaTime);
		onValue(value);
		if (value == target) {
			playing = false;
			if (onFinished != null) {
				onFinished(forward);
			}
		}
	}
}
