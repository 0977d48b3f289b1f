/*
 * Carries the outcome of a shield update job: a success flag plus the shield end time.
 */
using System;
using JalriNor;

namespace FenriNo.AppLogic.Shield.Client
{
	public class ZShieldAns : ZAnsSimple
	{
		#region Private Fields

		private bool _isSuccessful;

		#endregion

		#region Public Properties

		public override bool isSuccessful
		{
			get { return _isSuccessful; }
		}

		public DateTime endTime
		{
			get;
			private set;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// When endTime is omitted it is default(DateTime), which is DateTime.MinValue.
		/// </summary>
		public ZShieldAns(bool isSuccessful, DateTime endTime = default(DateTime))
				: base(isSuccessful)
		{
			_isSuccessful = isSuccessful;
			this.endTime = endTime;
		}

		#endregion

	}
}
