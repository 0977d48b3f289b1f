/*
 * Wraps a network message in a component; the generic subclass keeps it in a typed field and casts
 * whatever is assigned.
 */
using UnityEngine;

namespace JalriNor.Network.Client
{
	public abstract class ZNetworkMessageScript : MonoBehaviour
	{
		public abstract object messageObject {get; set;}
	}

	public abstract class ZNetworkMessageScriptTemplate<TType> : ZNetworkMessageScript
	{
		public TType item;

		public override object messageObject
		{
			get {return item;}
			set {item = (TType)value;}
		}
	}
}
