namespace JalriNor.Logic.Actions
{
	using System;

	/// <summary>
	/// Параметр действия - целое число
	/// </summary>
	[Serializable]
	[ZAttSupportedModes(new[] { ZActionParam.Mode.Direct, ZActionParam.Mode.FromContext })]
	public class ZActionParamInt : ZActionParamT<int>
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public ZActionParamInt(int value) : base(value)
		{
			// Do nothing
		}

		/// <summary>
		/// Делает возможным присваивание целочисленного значения переменным типа ZActionParamInt
		/// </summary>
		public static implicit operator ZActionParamInt(int value)
		{
			// Every assignment creates a new wrapper, so assigning an int to a ZActionParamInt
			// field replaces the existing object instead of changing its value.
			return new ZActionParamInt(value);
		}

	}

}
