using System;
using UnityEngine;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// An easing curve: Evaluate maps the share of time passed (0 to 1) to the share of the change
	/// made, 0 at the start and 1 at the end. In eases start slowly, Out ones end slowly, InOut do
	/// both and OutIn neither; power shapes the Power curves (2 is quadratic).
	/// </summary>
	[Serializable]
	public class ZEaseFunc
	{
		[SerializeField]
		private ZEaseType _type = ZEaseType.Linear;

		[SerializeField]
		private float _power = 2f;

		public ZEaseFunc()
		{
		}

		public ZEaseFunc(ZEaseType type, float power = 2f)
		{
			_type = type;
			_power = power;
		}

		public float Evaluate(float t)
		{
			t = Mathf.Clamp01(t);
			string name = _type.ToString();
			if (_type == ZEaseType.Linear)
			{
				return t;
			}

			Func<float, float> easeIn = GetEaseIn(name);
			if (name.EndsWith("InOut"))
			{
				return t < 0.5f ? easeIn(2f * t) / 2f : 1f - easeIn(2f - 2f * t) / 2f;
			}

			if (name.EndsWith("OutIn"))
			{
				return t < 0.5f ? (1f - easeIn(1f - 2f * t)) / 2f : 0.5f + easeIn(2f * t - 1f) / 2f;
			}

			if (name.EndsWith("Out"))
			{
				return 1f - easeIn(1f - t);
			}

			return easeIn(t);
		}

		/// <summary>
		/// The In curve of the family; the others are made from it.
		/// </summary>
		private Func<float, float> GetEaseIn(string name)
		{
			if (name.StartsWith("Power"))
			{
				float power = _power;
				return t => (float) Math.Pow(t, power);
			}

			if (name.StartsWith("Back"))
			{
				const float overshoot = 1.70158f;
				return t => t * t * ((overshoot + 1f) * t - overshoot);
			}

			if (name.StartsWith("Sine"))
			{
				return t => 1f - (float) Math.Cos(t * (float) Math.PI / 2f);
			}

			if (name.StartsWith("Expo"))
			{
				return t => t <= 0f ? 0f : (float) Math.Pow(2f, 10f * (t - 1f));
			}

			if (name.StartsWith("Circ"))
			{
				return t => 1f - (float) Math.Sqrt(1f - t * t);
			}

			if (name.StartsWith("Elastic"))
			{
				return t => t <= 0f || t >= 1f ? t : -(float) Math.Pow(2f, 10f * (t - 1f)) * (float) Math.Sin((t - 1.075f) * 2f * (float) Math.PI / 0.3f);
			}

			// Bounce: the mirror of the bouncing fall.
			return t => 1f - BounceOut(1f - t);
		}

		private static float BounceOut(float t)
		{
			if (t < 1f / 2.75f)
			{
				return 7.5625f * t * t;
			}

			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}

			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}

			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}
