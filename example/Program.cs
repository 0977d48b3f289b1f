// The start of the game where Unity would load it: creates the loading scene's ZLoadingManager, runs the engine
// stand-in's frame loop, prints what is shown after each step and reads typed lines:
//   press <path>          press the button (or touch the [touch] area) at <path> (as printed; the second of
//                         siblings of one name is printed name#2, and so on)
//   type <path> <text>    type into the input field at <path>
//   swipe <up|down|left|right>
//   drag <path> <path>    drag what can be dragged at the first path (an orb) and drop it over the second
//   dhud [<path>[=<value>]]  list the debug menu's items, press one, or set its value
//   wait <frames>         run that many frames
//   quit
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using FenriNo.AppLogic.Loading;
using FenriNo.AppLogic.Consumables.Client.Ui;
using FenriNo.AppLogic.LocalNotifications.Client;
using FenriNo.AppLogic.Reward.Client.Ui;
using FenriNo.Gameplay.Controller;
using FenriNo.Gameplay.Logic;
using JalriNor.Global;
using JalriNor.Global.Dhud;
using JalriNor.Network.Client;
using JalriNor.Network.Service.SessionRecovery.Client;
using JalriNor.Skeleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FenriNo.Example
{
	public static class Program
	{
		const int SettledFrames = 30;
		const int MaxFrames = 60 * 60;

		public static int Main(string[] args)
		{
			SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "scene/scene_main") CreateMainScene(); };
			new GameObject("loading_scene").AddComponent<ZLoadingManager>();
			string shown = RunUntilSettled(null);
			Console.WriteLine(shown);

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0)
					continue;
				Console.WriteLine("> " + line);
				string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
				string error = null;
				// A typed line other than a wait is the player's hand on the device: the game sees input (its activity).
				Input.anyKey = words[0] != "wait";
				switch (words[0])
				{
					case "quit":
						return Quit();
					case "wait":
						int frames;
						EngineLoop.Run(words.Length > 1 && int.TryParse(words[1], out frames) ? frames : SettledFrames);
						break;
					case "press":
						error = words.Length > 1 ? Press(words[1]) : "press <path>";
						break;
					case "type":
						error = words.Length > 2 ? Type(words[1], words[2]) : "type <path> <text>";
						break;
					case "swipe":
						error = words.Length > 1 ? Swipe(words[1]) : "swipe <up|down|left|right>";
						break;
					case "drag":
						error = words.Length > 2 ? Drag(words[1], words[2]) : "drag <path> <path>";
						break;
					case "dhud":
						error = Dhud(line.Substring(4).Trim());
						break;
					default:
						error = "commands: press <path>, type <path> <text>, swipe <direction>, drag <path> <path>, dhud [<path>[=<value>]], wait <frames>, quit";
						break;
				}
				if (error != null)
					Console.WriteLine("! " + error);
				string now = RunUntilSettled(shown);
				Input.anyKey = false;
				Console.WriteLine(now);
				shown = now;
			}
			return Quit();
		}

		// As the engine's quit, the program ends with the threads the game started (a run's session), unless a
		// host (a test) called it.
		static int Quit()
		{
			EngineLoop.Reset();
			if (Assembly.GetEntryAssembly() == typeof(Program).Assembly)
				Environment.Exit(0);
			return 0;
		}

		// The objects of the main scene (scenes are not written): the network object with its socket
		// transport, session recovery, the analytics object, the gameplay's command handlers, the
		// tutorial manager and its swipe hint, the consumables change controllers that pass the
		// profile's changes to the HUD, and the notification scheduler with a child for each notification source.
		public static void CreateMainScene()
		{
			GameObject network = new GameObject("network");
			network.SetActive(false);
			ZNetworkManager manager = network.AddComponent<ZNetworkManager>();
			GameObject transport = new GameObject("socket_transport");
			transport.transform.SetParent(network.transform);
			manager.currentTransport = transport.AddComponent<ZNetworkSocketTransport>();
			network.SetActive(true);
			new GameObject("session_recovery").AddComponent<ZNetworkReconnectService>();
			ZNewGlob<ZAnalyticsManager>.instance.ToString();
			ZNewGlob<FennoDorSessionManager>.instance.ToString();
			ZNewGlob<ZSpinHandler>.instance.ToString();
			ZNewGlob<FenriNo.AppLogic.Tutorial.Client.ZTutorialManager>.instance.ToString();
			// As the tutorial manager, these hear the login's events (what came due while away, application_inited).
			ZNewGlob<FenriNo.AppLogic.Upgrade.Client.ZUpgradesManager>.instance.ToString();
			ZNewGlob<FenriNo.AppLogic.Defence.Client.ZDefenceManager>.instance.ToString();
			ZNewGlob<FenriNo.Common.Managers.ZActivityManager>.instance.ToString();
			new GameObject("swipe_tooltip").AddComponent<FenriNo.Menu.Popups.Tutorial.ZUiSwipeTooltip>();
			GameObject changes = new GameObject("consumables_changes");
			changes.AddComponent<ZUiGoldChangesController>();
			changes.AddComponent<ZUiGemsChangesController>();
			changes.AddComponent<ZUiKeysChangesController>();
			changes.AddComponent<ZUiXpChangesController>();
			// The scene's change actions: the lobby HUD's gold, gems and keys count to their new value.
			CountOnHud(changes.GetComponent<ZUiGoldChangesController>(), "_goldWidget/_valueText");
			CountOnHud(changes.GetComponent<ZUiGemsChangesController>(), "_gemsWidget/_valueText");
			CountOnHud(changes.GetComponent<ZUiKeysChangesController>(), "_keysWidget/_valueText");
			// The orb reward prefabs' booster actions: the orb's text counts from its value to the value with its booster.
			foreach (ZUiRewardOrbWidget orb in ZNewGlob<ZUiManager>.instance.GetComponentsInChildren<ZUiRewardOrbWidget>(true))
			{
				var count = Counter(((Text)typeof(ZUiRewardOrbWidget).GetField("_textValue", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(orb)).gameObject);
				typeof(ZUiRewardOrbWidget).GetField("_showBoosterAction", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(orb, count);
				typeof(ZUiRewardOrbWidget).GetField("_hideBoosterAction", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(orb, count);
			}
			GameObject notifications = new GameObject("notifications");
			notifications.SetActive(false);
			notifications.AddComponent<ZLocalNotificationSchedulerCustom>();
			foreach (System.Type source in typeof(ZLocalNotificationSchedulerComponent).Assembly.GetTypes()
				.Where(t => t.IsSubclassOf(typeof(ZLocalNotificationSchedulerComponent)) && !t.IsAbstract))
			{
				GameObject child = new GameObject(source.Name);
				child.transform.SetParent(notifications.transform);
				child.AddComponent(source);
			}
			notifications.SetActive(true);
		}

		// A consumable's change action as the scene gives it: a counter on the lobby HUD's text, played with the old
		// and the new value.
		static void CountOnHud(Component changes, string textPath)
		{
			GameObject text = ZNewGlob<ZUiManager>.instance.GetFrame("lobby_hud_frame").transform.Find(textPath).gameObject;
			changes.GetType().BaseType.GetField("_changeAction", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(changes, Counter(text));
		}

		// An action on a text that counts it from the "from" to the "to" it is played with.
		static JalriNor.Logic.Actions.ZAction Counter(GameObject text)
		{
			var action = text.AddComponent<JalriNor.Logic.Actions.ZActionUiTextIntNumberTo>();
			typeof(JalriNor.Logic.Actions.ZActionBaseNumberTo).GetField("_target", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(action, new JalriNor.Logic.Actions.ZActionParamGameObject(text));
			return action;
		}

		// Runs frames until what is shown has stayed the same for a while.
		static string RunUntilSettled(string before)
		{
			string last = Describe();
			int same = 0;
			for (int i = 0; i < MaxFrames && same < SettledFrames; i++)
			{
				EngineLoop.Step();
				string now = Describe();
				same = now == last ? same + 1 : 0;
				last = now;
			}
			return last;
		}

		static IEnumerable<ZUiBaseWidget> ShownViews()
		{
			ZUiManager ui = UnityEngine.Object.FindObjectOfType<ZUiManager>();
			if (ui == null)
				return Enumerable.Empty<ZUiBaseWidget>();
			return new[] { ui.shownScreen }.Concat(ui.shownPopups).Concat(ui.shownFrames).Where(w => w != null);
		}

		static string Describe()
		{
			StringBuilder text = new StringBuilder();
			ZUiManager ui = UnityEngine.Object.FindObjectOfType<ZUiManager>();
			if (ui == null)
				return "(nothing shown)";
			Describe(text, "screen", ui.shownScreen == null ? new ZUiBaseWidget[0] : new[] { ui.shownScreen });
			Describe(text, "popup", ui.shownPopups);
			Describe(text, "frame", ui.shownFrames);
			return text.Length == 0 ? "(nothing shown)" : text.ToString().TrimEnd();
		}

		static void Describe(StringBuilder text, string kind, IEnumerable<ZUiBaseWidget> views)
		{
			foreach (ZUiBaseWidget view in views)
			{
				text.AppendLine(kind + " " + view.uiName);
				Describe(text, view.transform, view.uiName);
			}
		}

		static void Describe(StringBuilder text, Transform node, string path)
		{
			foreach (Text label in node.GetComponents<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
				text.AppendLine("  " + path + ": \"" + label.text + "\"");
			if (node.GetComponent<InputField>() != null)
				text.AppendLine("  [input] " + path + " = \"" + node.GetComponent<InputField>().text + "\"");
			if (node.GetComponent<Button>() != null)
				text.AppendLine("  [button] " + path + (node.GetComponent<Button>().interactable ? "" : " (disabled)"));
			if (node.GetComponents<MonoBehaviour>().Any(x => x.enabled && x is UnityEngine.EventSystems.IPointerDownHandler))
				text.AppendLine("  [touch] " + path);
			for (int i = 0; i < node.childCount; i++)
			{
				Transform child = node.GetChild(i);
				if (child.gameObject.activeSelf)
					Describe(text, child, path + "/" + Segment(child));
			}
		}

		// A node's part of its printed path: its name, and for the later siblings of one name (the items of a shelf)
		// their place among those shown, name#2, name#3 ….
		static string Segment(Transform node)
		{
			int before = Enumerable.Range(0, node.GetSiblingIndex())
				.Count(i => node.parent.GetChild(i).gameObject.activeSelf && node.parent.GetChild(i).name == node.name);
			return before == 0 ? node.name : node.name + "#" + (before + 1);
		}

		// The shown child of that printed part, or null.
		static Transform Child(Transform node, string segment)
		{
			int hash = segment.LastIndexOf('#'), place;
			if (hash < 0 || !int.TryParse(segment.Substring(hash + 1), out place))
			{
				hash = segment.Length;
				place = 1;
			}
			return Enumerable.Range(0, node.childCount).Select(node.GetChild)
				.Where(x => x.gameObject.activeSelf && x.name == segment.Substring(0, hash)).Skip(place - 1).FirstOrDefault();
		}

		// A shown view's node by its printed path: the view's name, then the names of the children.
		static Transform Find(string path)
		{
			foreach (ZUiBaseWidget view in ShownViews().Reverse())
			{
				if (path == view.uiName)
					return view.transform;
				if (path.StartsWith(view.uiName + "/"))
				{
					Transform found = view.transform;
					foreach (string segment in path.Substring(view.uiName.Length + 1).Split('/'))
						found = found == null ? null : Child(found, segment);
					if (found != null && found.gameObject.activeInHierarchy)
						return found;
				}
			}
			return null;
		}

		static string Press(string path)
		{
			Button button = Find(path) != null ? Find(path).GetComponent<Button>() : null;
			// A touch area (an event trigger, as on the pages of a cut scene) takes the press as a click.
			UnityEngine.EventSystems.EventTrigger touch = Find(path) != null ? Find(path).GetComponent<UnityEngine.EventSystems.EventTrigger>() : null;
			if (button == null && touch != null && touch.enabled)
			{
				touch.OnPointerClick(null);
				return null;
			}
			// A node that takes a finger put down and lifted (a power-up of the game HUD) gets both, a frame apart.
			MonoBehaviour[] pointer = button == null && Find(path) != null
				? Find(path).GetComponents<MonoBehaviour>().Where(x => x.enabled && x is UnityEngine.EventSystems.IPointerDownHandler).ToArray() : new MonoBehaviour[0];
			if (pointer.Length > 0)
			{
				var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
				Guarded(() => Array.ForEach(pointer, x => ((UnityEngine.EventSystems.IPointerDownHandler)x).OnPointerDown(data)));
				EngineLoop.Step();
				Guarded(() => Array.ForEach(pointer, x => (x as UnityEngine.EventSystems.IPointerUpHandler)?.OnPointerUp(data)));
				return null;
			}
			if (button == null)
				return "no button at " + path;
			if (!button.interactable)
				return "the button is disabled";
			Guarded(button.onClick.Invoke);
			return null;
		}

		// As the engine's event system does, an exception of a click is logged, not fatal.
		static void Guarded(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		static string Type(string path, string value)
		{
			InputField input = Find(path) != null ? Find(path).GetComponent<InputField>() : null;
			if (input == null)
				return "no input field at " + path;
			input.text = value;
			input.onEndEdit.Invoke(value);
			return null;
		}

		// A finger that takes what can be dragged at one path and lets it go over the other, as the engine's event
		// system calls it: begin, drag and end, with the objects under the finger (the one dropped on and its parents).
		static string Drag(string from, string to)
		{
			Transform source = Find(from), target = Find(to);
			if (source == null || target == null)
				return "no node at " + (source == null ? from : to);
			MonoBehaviour handler = source.GetComponentsInChildren<MonoBehaviour>().FirstOrDefault(x => x is UnityEngine.EventSystems.IBeginDragHandler);
			if (handler == null)
				return "nothing to drag at " + from;
			var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { dragging = true };
			for (Transform node = target; node != null; node = node.parent)
				data.hovered.Add(node.gameObject);
			try
			{
				((UnityEngine.EventSystems.IBeginDragHandler)handler).OnBeginDrag(data);
				(handler as UnityEngine.EventSystems.IDragHandler)?.OnDrag(data);
				(handler as UnityEngine.EventSystems.IEndDragHandler)?.OnEndDrag(data);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// The debug menu: with no path its items and their values, else the item at the path pressed
		// or, after "=", given that value.
		static string Dhud(string command)
		{
			ZDhud dhud = ZNewGlob<ZDhud>.instance;
			if (command.Length == 0)
			{
				foreach (ZDhudMenuItem item in dhud.menuBuilder.items)
					Console.WriteLine("  " + item.path + (item.value != null ? " = " + item.value : ""));
				return null;
			}
			string[] parts = command.Split('=', 2);
			ZDhudMenuItem found = dhud.menuBuilder.items.FirstOrDefault(x => x.path.Trim() == parts[0].Trim());
			if (found == null)
				return "no debug item " + parts[0].Trim();
			// What a debug item throws (a value that does not parse) is logged, as a click's is.
			if (parts.Length > 1)
				Guarded(() => found.SetValue(parts[1].Trim()));
			else
				Guarded(found.Press);
			return null;
		}

		// A finger put down and lifted 100 points away in that direction, as on the device's screen.
		static string Swipe(string direction)
		{
			Vector2 step;
			switch (direction)
			{
				case "up": step = Vector2.up; break;
				case "down": step = -Vector2.up; break;
				case "left": step = -Vector2.right; break;
				case "right": step = Vector2.right; break;
				default: return "swipe <up|down|left|right>";
			}
			Swipe(step);
			return null;
		}

		public static void Swipe(Vector2 step)
		{
			Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(100, 100), phase = TouchPhase.Began });
			EngineLoop.Step();
			Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(100, 100) + step * 100, phase = TouchPhase.Ended });
			EngineLoop.Step();
			Input.SetTouches();
		}
	}
}
