namespace JalriNor.Logic.Actions
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Параметр действия, означающий трансформ угла поворота спрайта
	/// Вид трансформации: Применить вращающий трансформ к текущему углу (rotateBy)
	/// </summary>
	[Serializable]
	public class ZActionParamVector3RotateBy : ZActionParamVector3
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public ZActionParamVector3RotateBy()
		{
			// Do nothing
		}
	}
}
