/*
 * Holds the active network transport globally. On load it deactivates every other child of its
 * object and activates the current transport, so currentTransport must be set before loading.
 */
using System.Linq;
using JalriNor.DotNet;
using JalriNor.Skeleton;
using UnityEngine;

namespace JalriNor.Network.Client
{
	public class ZNetworkManager : ZNewGlob<ZNetworkManager>
	{
		[SerializeField, HideInInspector]
		private ZNetworkTransport _currentTransport;

		[ZAttStringEnum(typeof(ZNetworkProtocols), true)]
		public string[] protocols;

		public ZNetworkTransport currentTransport
		{
			get { return _currentTransport; }
			set { _currentTransport = value; }
		}

		protected override void DoLoad()
		{
			transform.Cast<Transform>().Where(it => it != currentTransport.transform).ForEachSafe(x => x.gameObject.SetActive(false));
			currentTransport.gameObject.SetActive(true);
		}
	}
}
