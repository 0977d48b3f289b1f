using System;
using UnityEngine;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// An object parameter; in FromPath mode the object at the path below the object playing the
	/// action, for example "content/icon".
	/// </summary>
	[Serializable]
	[ZAttSupportedModes(ZActionParam.Mode.Direct, ZActionParam.Mode.FromContext, ZActionParam.Mode.FromPath)]
	public class ZActionParamGameObject : ZActionParamT<GameObject>
	{
		public ZActionParamGameObject()
		{
		}

		public ZActionParamGameObject(GameObject value)
			: base(value)
		{
		}

		protected override GameObject FindByPath(ZAction action)
		{
			Transform root = action.aspect != null ? action.aspect.transform : action.transform;
			Transform found = root.Find(path);
			return found != null ? found.gameObject : null;
		}
	}
}
