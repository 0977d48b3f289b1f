namespace JalriNor.Logic.Actions
{
	using System;

	/// <summary>
	/// Параметр действия - целое число большого размера
	/// </summary>
	[Serializable]
	[ZAttSupportedModes(new[] { ZActionParam.Mode.Direct, ZActionParam.Mode.FromContext })]
	public class ZActionParamLong : ZActionParamT<long>
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public ZActionParamLong(long value) : base(value)
		{
			// Do nothing
		}

		/// <summary>
		/// Делает возможным присваивание целочисленного значения переменным типа ZActionParamLong
		/// </summary>
		public static implicit operator ZActionParamLong(long value)
		{
			// An int also converts here, because C# widens it to long before this operator runs,
			// so 5 becomes a ZActionParamLong holding 5L.
			return new ZActionParamLong(value);
		}

	}

}
