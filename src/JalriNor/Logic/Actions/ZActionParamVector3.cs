/*
 * Gives actions a Vector3 parameter whose attribute allows only the Direct and FromContext modes.
 */
using System;
using UnityEngine;

namespace JalriNor.Logic.Actions
{
	[Serializable]
	[ZAttSupportedModes(ZActionParam.Mode.Direct, ZActionParam.Mode.FromContext)]
	public class ZActionParamVector3 : ZActionParamT<Vector3>
	{
		public ZActionParamVector3()
		{
		}

		public ZActionParamVector3(Vector3 value)
			: base(value)
		{
		}
	}
}
