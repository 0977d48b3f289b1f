/*
 * Holds one serialized action parameter and resolves its value by mode. Direct returns the stored
 * value. FromContext looks up contextKey in the action's context, converts what it finds to T, and
 * falls back to the stored value. FromPath defers to FindByPath, which subclasses can override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JalriNor.Logic.Actions
{
	[Serializable]
	public class ZActionParamT<T> : ZActionParam
	{
		[SerializeField]
		private T _value;

		public ZActionParamT()
		{
		}

		public ZActionParamT(T value)
		{
			_value = value;
		}

		public T GetValue(ZAction action)
		{
			// The default branch also covers Direct and any mode not listed.
			switch (paramMode)
			{
				case Mode.FromContext:
					object value;
					if (action.context != null && action.context.TryGetValue(contextKey, out value))
					{
						return ConvertValue(value);
					}

					// A missing context or key gives the serialized value, not default(T).
					return _value;
				case Mode.FromPath:
					return FindByPath(action);
				default:
					return _value;
			}
		}

		/// <summary>
		/// Every value of the parameter: a context value that is a collection gives each of its
		/// items, any other value gives itself alone.
		/// </summary>
		public T[] GetMultiple(ZAction action)
		{
			object value;
			if (paramMode == Mode.FromContext && action.context != null && action.context.TryGetValue(contextKey, out value)
				&& value is IEnumerable && !(value is string) && !(value is T))
			{
				return ((IEnumerable) value).Cast<object>().Select(ConvertValue).ToArray();
			}

			return new[] { GetValue(action) };
		}

		protected virtual T FindByPath(ZAction action)
		{
			return _value;
		}

		private static T ConvertValue(object value)
		{
			if (value == null || value is T)
			{
				return (T) value;
			}

			// ChangeType uses the invariant culture, so the string "1.5" becomes 1.5 on any device
			// locale; a value that cannot be converted throws.
			return (T) Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
