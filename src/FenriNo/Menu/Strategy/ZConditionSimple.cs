namespace FenriNo.Menu.Strategy
{
	/// <summary>
	/// A condition fixed when it is made.
	/// </summary>
	public class ZConditionSimple : ZCondition
	{
		private bool _value;

		public ZConditionSimple(bool value)
		{
			_value = value;
		}

		public override bool Check()
		{
			return _value;
		}
	}
}
