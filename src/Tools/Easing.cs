using UnityEngine;

namespace Tools {
	public static class Easing {
		/// <summary>From start to end as value goes from 0 to 1, slow at both ends.</summary>
		public static float easeInOutSine(float start, float end, float value) {
			return start - (end - start) / 2f * (Mathf.Cos(Mathf.PI * value) - 1f);
		}
	}
}
