using System;
using System.Linq;
using JalriNor.Skeleton;

namespace JalriNor.Global.Dhud
{
	/// <summary>
	/// The debug menu: holds one of each debug module of the game and the items they add.
	/// </summary>
	public class ZDhud : ZNewGlob<ZDhud>
	{
		private ZDhudMenuBuilder _menuBuilder;

		public ZDhudMenuBuilder menuBuilder
		{
			get
			{
				if (_menuBuilder == null)
				{
					_menuBuilder = new ZDhudMenuBuilder();
					foreach (Type type in typeof(ZDhudModule).Assembly.GetTypes()
						.Where(t => typeof(ZDhudModule).IsAssignableFrom(t) && !t.IsAbstract)
						.OrderBy(t => t.FullName))
					{
						// A module that fails to set up logs why; the others still add their items.
						try
						{
							((ZDhudModule)gameObject.AddComponent(type)).Setup(_menuBuilder);
						}
						catch (Exception e)
						{
							UnityEngine.Debug.LogException(e);
						}
					}
				}

				return _menuBuilder;
			}
		}

		/// <summary>
		/// The item at the path, or null.
		/// </summary>
		public ZDhudMenuItem GetItem(string path)
		{
			return menuBuilder.items.FirstOrDefault(x => x.path == path);
		}
	}
}
