/*
 * Eases a float or Vector3 from one value to another by t. Each public method clamps t to 0..1,
 * maps it through one ratio curve and returns from + (to - from) * ratio. Back and Elastic ratios
 * leave 0..1 partway, so their results overshoot before settling. BezierCurveQuad blends three
 * points instead.
 */
using UnityEngine;

namespace Util
{
	/// <summary>
	/// 補間(イージング)関数. t は 0～1 (範囲外は丸める), from から to へ.
	/// </summary>
	public static class Lerp
	{
		#region Easing Ratio

		/// <summary>
		/// Sets how far the Back curves swing past their ends: RatioInBack(0.5) = 0.25 * (2.70158 *
		/// 0.5 - 1.70158) ≈ -0.088, so EaseInBack first moves away from to.
		/// </summary>
		private const float BACK_OVERSHOOT = 1.70158f;
		private const float ELASTIC_PERIOD = 0.3f;

		private static float Clamp01(float t)
		{
			if (t < 0f)
			{
				return 0f;
			}
			if (t > 1f)
			{
				return 1f;
			}
			return t;
		}

		private static float RatioInQuad(float t)
		{
			return t * t;
		}

		private static float RatioOutQuad(float t)
		{
			// Example: t = 0.5 gives -0.5 * (-1.5) = 0.75, so three quarters of the way is covered
			// at half time.
			return -t * (t - 2f);
		}

		private static float RatioOutQuint(float t)
		{
			t -= 1f;
			return t * t * t * t * t + 1f;
		}

		private static float RatioInBack(float t)
		{
			return t * t * ((BACK_OVERSHOOT + 1f) * t - BACK_OVERSHOOT);
		}

		private static float RatioOutBack(float t)
		{
			t -= 1f;
			return t * t * ((BACK_OVERSHOOT + 1f) * t + BACK_OVERSHOOT) + 1f;
		}

		private static float RatioOutElastic(float t)
		{
			// The ends are pinned because the formula at t = 1 gives 1 + sin(π/6) / 1024 ≈ 1.0005,
			// not exactly 1.
			if (t <= 0f)
			{
				return 0f;
			}
			if (t >= 1f)
			{
				return 1f;
			}
			float s = ELASTIC_PERIOD / 4f;
			return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - s) * (2f * Mathf.PI) / ELASTIC_PERIOD) + 1f;
		}

		private static float Apply(float ratio, float from, float to)
		{
			// A ratio outside 0..1 extrapolates past from or to.
			return from + (to - from) * ratio;
		}

		private static Vector3 Apply(float ratio, Vector3 from, Vector3 to)
		{
			return from + (to - from) * ratio;
		}

		#endregion

		#region Linear

		public static float Linear(float t, float from, float to)
		{
			return Apply(Clamp01(t), from, to);
		}

		public static Vector3 Linear(float t, Vector3 from, Vector3 to)
		{
			return Apply(Clamp01(t), from, to);
		}

		#endregion

		#region Quad

		public static float EaseInQuad(float t, float from, float to)
		{
			return Apply(RatioInQuad(Clamp01(t)), from, to);
		}

		public static float EaseOutQuad(float t, float from, float to)
		{
			return Apply(RatioOutQuad(Clamp01(t)), from, to);
		}

		public static Vector3 EaseOutQuad(float t, Vector3 from, Vector3 to)
		{
			return Apply(RatioOutQuad(Clamp01(t)), from, to);
		}

		#endregion

		#region Quint

		public static Vector3 EaseOutQnt(float t, Vector3 from, Vector3 to)
		{
			return Apply(RatioOutQuint(Clamp01(t)), from, to);
		}

		#endregion

		#region Back

		public static float EaseInBack(float t, float from, float to)
		{
			return Apply(RatioInBack(Clamp01(t)), from, to);
		}

		public static float EaseOutBack(float t, float from, float to)
		{
			return Apply(RatioOutBack(Clamp01(t)), from, to);
		}

		public static Vector3 EaseOutBack(float t, Vector3 from, Vector3 to)
		{
			return Apply(RatioOutBack(Clamp01(t)), from, to);
		}

		#endregion

		#region Elastic

		public static float EaseOutElastic(float t, float from, float to)
		{
			return Apply(RatioOutElastic(Clamp01(t)), from, to);
		}

		public static Vector3 EaseOutElastic(float t, Vector3 from, Vector3 to)
		{
			return Apply(RatioOutElastic(Clamp01(t)), from, to);
		}

		#endregion

		#region Bezier

		/// <summary>
		/// 2次ベジェ曲線.
		/// </summary>
		public static Vector3 BezierCurveQuad(float t, Vector3 start, Vector3 end, Vector3 control)
		{
			t = Clamp01(t);
			float u = 1f - t;
			// The weights u², 2ut and t² sum to 1. At t = 0.5 the result is 0.25 start + 0.5
			// control + 0.25 end, so the curve bends toward control without passing through it.
			return start * (u * u) + control * (2f * u * t) + end * (t * t);
		}

		#endregion
	}
}
