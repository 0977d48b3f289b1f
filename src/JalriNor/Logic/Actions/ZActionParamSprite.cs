namespace JalriNor.Logic.Actions
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Параметр действия - спрайт
	/// </summary>
	[Serializable]
	[ZAttSupportedModes(new[] { ZActionParam.Mode.Direct, ZActionParam.Mode.FromContext })]
	public class ZActionParamSprite : ZActionParamT<Sprite>
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public ZActionParamSprite(Sprite value) : base(value)
		{
			// Do nothing
		}

		/// <summary>
		/// Делает возможным присваивание спрайта переменным типа ZActionParamSprite
		/// </summary>
		public static implicit operator ZActionParamSprite(Sprite value)
		{
			// A null sprite still produces a new wrapper that is not null, so checking the wrapper
			// for null cannot tell whether a sprite was set.
			return new ZActionParamSprite(value);
		}
	}
}
