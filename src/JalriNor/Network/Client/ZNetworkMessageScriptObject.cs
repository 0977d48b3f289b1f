namespace JalriNor.Network.Client
{
	using UnityEngine;

	/// <summary>
	/// Holds a message whose type has no script of its own.
	/// </summary>
	public class ZNetworkMessageScriptObject : ZNetworkMessageScript
	{
		[SerializeField]
		private object _messageObject;

		public override object messageObject
		{
			get { return _messageObject; }
			set { _messageObject = value; }
		}
	}
}
