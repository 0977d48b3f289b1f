namespace JalriNor.Logic.Actions
{
	using System;

	/// <summary>
	/// Параметр действия - пара строк
	/// </summary>
	[Serializable]
	public class ZActionParamStringString
	{
		/// <summary>
		/// Первая строка
		/// </summary>
		public string from;

		/// <summary>
		/// Вторая строка
		/// </summary>
		public string to;
	}
}
