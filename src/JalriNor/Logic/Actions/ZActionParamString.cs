namespace JalriNor.Logic.Actions
{
	using System;

	/// <summary>
	/// Параметр действия - текстовая строка
	/// </summary>
	[Serializable]
	[ZAttSupportedModes(new[] { ZActionParam.Mode.Direct, ZActionParam.Mode.FromContext })]
	public class ZActionParamString : ZActionParamT<string>
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public ZActionParamString(string value) : base(value)
		{
			// Do nothing
		}

		/// <summary>
		/// Делает возможным присваивание строковых переменных к переменным типа ZActionParamString
		/// </summary>
		public static implicit operator ZActionParamString(string value)
		{
			// A null string still yields a wrapper that is not null, so callers must check the
			// wrapped value rather than the wrapper itself.
			return new ZActionParamString(value);
		}
	}
}
