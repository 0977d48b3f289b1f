using UnityEngine;

namespace JalriNor.Unity3d
{
	public static class ZGameObjectExt
	{
		/// <summary>
		/// The component T of the object; a missing one is reported as an error naming the object
		/// and gives null.
		/// </summary>
		public static T GetComponentWithAssert<T>(this GameObject gameObject) where T : Component
		{
			T component = gameObject.GetComponent<T>();
			if (component == null)
			{
				Debug.LogError(string.Format("{0} has no {1}", gameObject.name, typeof(T).Name));
			}

			return component;
		}

		/// <summary>
		/// The first object named childName below gameObject, searched depth first; null when there
		/// is none.
		/// </summary>
		public static GameObject FindChildRecursively(this GameObject gameObject, string childName)
		{
			foreach (Transform child in gameObject.transform)
			{
				if (child.name == childName)
				{
					return child.gameObject;
				}

				GameObject found = child.gameObject.FindChildRecursively(childName);
				if (found != null)
				{
					return found;
				}
			}

			return null;
		}
	}
}
