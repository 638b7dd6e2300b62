/*
 * Small static helpers: calling an action that may be null, stopping a coroutine and clearing its
 * reference, adding to a dictionary only if the key is absent, array shortcuts, replacing a
 * vector's y, and clamped array access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Extensions {
	public static void Execute(this Action _action) {
		if (_action != null) {
			_action();
		}
	}

	/// <summary>
	/// The ref lets the caller's field be set to null; a null routine does nothing.
	/// </summary>
	public static void StopCoroutine(this MonoBehaviour _owner, ref Coroutine _routine) {
		if (_routine != null) {
			_owner.StopCoroutine(_routine);
			_routine = null;
		}
	}

	public static void AddOnce<TKey, TValue>(this Dictionary<TKey, TValue> _dictionary, TKey _key, TValue _value) {
		if (!_dictionary.ContainsKey(_key)) {
			_dictionary.Add(_key, _value);
		}
	}

	public static T First<T>(this T[] _array) {
		return _array[0];
	}

	public static int IndexOf<T>(this T[] _array, T _item) {
		return Array.IndexOf(_array, _item);
	}

	public static Vector3 SetY(this Vector3 _vector, float _y) {
		_vector.y = _y;
		return _vector;
	}

	/// <summary>The element at _index clamped into the array, or _fallback for a null or empty array.</summary>
	public static T GetClamped<T>(T[] _array, int _index, T _fallback) {
		if (_array == null || _array.Length == 0) {
			return _fallback;
		}
		// With 3 elements, index 5 gives element 2 and index -1 gives element 0.
		return _array[Mathf.Max(0, Mathf.Min(_index, _array.Length - 1))];
	}
}
