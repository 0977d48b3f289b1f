using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// Plays actions for the object it is on and keeps track of the ones it played. Playing no
	/// action (a null one) gives null, which WaitAction treats as done.
	/// </summary>
	public class ZAspectAction : MonoBehaviour
	{
		private List<ZAction> _played = new List<ZAction>();

		public ZAction PlayAction(ZAction action)
		{
			return PlayAction(action, (ZActionContext) null);
		}

		/// <summary>
		/// Plays the action with key/value pairs: PlayAction(move, "target", go, ZActionKey.to, pos).
		/// </summary>
		public ZAction PlayAction(ZAction action, params object[] keyValues)
		{
			var context = new ZActionContext();
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
			{
				context.SetupValue((string) keyValues[i], keyValues[i + 1]);
			}

			return PlayAction(action, context);
		}

		public ZAction PlayAction(ZAction action, params IEnumerable<KeyValuePair<string, object>> values)
		{
			var context = new ZActionContext();
			foreach (KeyValuePair<string, object> pair in values)
			{
				context.SetupValue(pair.Key, pair.Value);
			}

			return PlayAction(action, context);
		}

		public ZAction PlayAction(ZAction action, ZActionContext context)
		{
			if (action == null)
			{
				return null;
			}

			_played.RemoveAll(x => x == null || !x.isBegun);
			if (!_played.Contains(action))
			{
				_played.Add(action);
			}

			action.Begin(this, context);
			return action;
		}

		/// <summary>
		/// The action on the object at path below this one, or null.
		/// </summary>
		public ZAction GetAction(string path)
		{
			Transform found = transform.Find(path);
			return found != null ? found.GetComponent<ZAction>() : null;
		}

		/// <summary>
		/// Whether an action of that name played here is still begun.
		/// </summary>
		public bool IsActionPlaying(string actionName)
		{
			return _played.Any(x => x != null && x.isBegun && x.name == actionName);
		}

		public void EndAllActions()
		{
			foreach (ZAction action in _played.ToList())
			{
				if (action != null)
				{
					action.TryEnd();
				}
			}

			_played.Clear();
		}
	}
}
