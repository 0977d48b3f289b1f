namespace JalriNor.Logic.Actions
{
	using System;
	using JalriNor.Model;

	/// <summary>
	/// Параметр действия - smart-float
	/// Технически - оболочка для JalriNor.Model.ZSmartFloat
	/// </summary>
	[Serializable]
	[ZAttSupportedModes(new[] { ZActionParam.Mode.Direct, ZActionParam.Mode.FromContext })]
	public class ZActionParamSmartFloat : ZActionParamT<ZSmartFloat>
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public ZActionParamSmartFloat()
		{
			// Do nothing
		}
	}
}
