namespace JalriNor
{
	/// <summary>
	/// An answer that is only success or failure.
	/// </summary>
	public class ZAnsSimple : ZAns
	{
		private bool _isSuccessful;

		/// <summary>
		/// The answer of a job that ended with nothing more to report: a success.
		/// </summary>
		public ZAnsSimple()
			: this(true)
		{
		}

		public ZAnsSimple(bool isSuccessful)
		{
			_isSuccessful = isSuccessful;
		}

		public override bool isSuccessful
		{
			get { return _isSuccessful; }
		}

		/// <summary>
		/// The answer's code: true for success.
		/// </summary>
		public bool code
		{
			get { return _isSuccessful; }
		}
	}
}
