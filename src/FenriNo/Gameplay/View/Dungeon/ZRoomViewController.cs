/*
 * Builds and manages one room of the dungeon view. Init, run as a coroutine, picks the skin named
 * by the exploration settings and instantiates a cell for each cell setting and an object for each
 * object setting from the skin's prefabs. It then sets monster grades, adds the exploration-mode
 * module matching the mode settings' type and starts listening for objects generated later in this
 * room. Cells and objects are kept in two lists that serve lookups, world positions and disposal;
 * OnDestroy unregisters the handler and disposes the module, the cells and the objects. Visibility
 * and activity changes play configured actions through the aspect action and wait for them to
 * finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using JalriNor.Logic.Actions;
using FenriNo.Menu.Common;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Mode;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Gameplay.View.Ext;
using FenriNo.Settings.Core;
using FenriNo.Common.Utils;

namespace FenriNo.Gameplay.View.Dungeon
{
	public class ZRoomViewController : MonoBehaviour 
	, FenriNo.Skeleton.Events.ZIEventHandler<ZGpEventRoomObjectGenerated>
	{

		#region Exposed Members

		public ZAspectAction aspectAction {
			
			get {

				return(_aspectAction);
			}
		}

		/// <summary>
		/// Static, so shared by every room; both margins come from the field initialisers and have
		/// no setter.
		/// </summary>
		public static int xMarginCells {
			get {
				return(_xMarginCells);
			}
		}

		public static int yMarginCells {
			get {
				return(_yMarginCells);
			}
		}

		#endregion

		#region Unity API

		[SerializeField]
		private GameObject _cellsParent;

		[SerializeField]
		private GameObject _objectsParent;

		[SerializeField]
		private ZAspectAction _aspectAction;

		[SerializeField]
		private float _visibilityDuration;
		
		[SerializeField]
		private float _visibilityDelay;

		[SerializeField]
		private ZAction _setVisibleAction;

		[SerializeField]
		private ZAction _setActiveAction;

		/// <summary>
		/// The lists exist only after Awake, and instantiation, lookups and OnDestroy depend on
		/// them.
		/// </summary>
		private void Awake()
		{
			_cells = new List<ZRoomCellBaseViewController>();
			_objects = new List<ZRoomObjectBaseViewController>();
		}
		
		private void OnDestroy()
		{
			ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventRoomObjectGenerated>(this);

			if (_exploreModeRoomModule != null) {

				_exploreModeRoomModule.Dispose();
			}

			_exploreModeRoomModule = null;

			foreach (var cellViewController in _cells) {
			
				cellViewController.Dispose();
			}

			_cells.Clear();

			foreach (var objectViewController in _objects) {
				
				objectViewController.Dispose();
			}
			
			_objects.Clear();
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Gets the room item views.
		/// 
		/// The order of fetching room item views reflects the z order ( if room item views
		/// are located in the same room block )
		/// </summary>
		/// <returns>The room item views.</returns>
		public IEnumerable<ZRoomItemViewController> GetRoomItemViews()
		{
			var roomItemViews = new List<ZRoomItemViewController>();

			// Cells are yielded before objects. As an iterator, this method reads the lists only
			// when the result is enumerated.
			for (var cellIt = 0; cellIt < _cells.Count; cellIt++) {

				yield return(_cells[cellIt]);
			}

			for (var cellIt = 0; cellIt < _objects.Count; cellIt++) {
				
				yield return(_objects[cellIt]);
			}
		}

		public IEnumerator Init(ZRoomSettings settings, ZRoomExplorationSettings explorationSettings, ZIExploreModeSettings exploreModeSettings, List<ZRoomViewSkin>skins)
		{
			_settings = settings;

			var skinId = explorationSettings.skin;

			// Find returns null when no skin has this id; InstantiateCell then creates no cells.
			_skin = skins.Find(x => x.id == skinId);

			for (var childIt = 0; childIt < _settings.cells.Count; childIt ++) {

				var cell = _settings.cells[childIt];

				InstantiateCell(cell);
			}

			for (var childIt = 0; childIt < _settings.objects.Count; childIt ++) {

				var obj = _settings.objects[childIt];

				// InstantiateObject throws when the skin lacks a prefab for the settings type,
				// which ends this coroutine.
				var monster = InstantiateObject(obj) as ZMonsterBaseViewController;

				if (monster != null) {

					// The grade is keyed by the full type name of the monster's settings, for
					// example Bar.Foo for class Foo in namespace Bar. The indexer throws if
					// monstersLevels lacks that key.
					var monsterName = monster.settings.GetType().FullName;

					if (string.IsNullOrEmpty(monsterName) == false) {

						monster.SetGrade(explorationSettings.monstersLevels[monsterName]);
					}
				}
			}

			// Each module's DoInit reads indexInDungeon, so that index must be set before this
			// Init runs.
			if (exploreModeSettings is ZExploreModeGateSettings) {

				_exploreModeRoomModule = gameObject.AddComponent<ZExploreModeGateRoomModule>();

			} else if (exploreModeSettings is ZExploreModePortalSettings) {

				_exploreModeRoomModule = gameObject.AddComponent<ZExploreModePortalRoomModule>();
			}

			_exploreModeRoomModule.Init(exploreModeSettings);

			// Registered only after the initial objects are built, so generated objects arrive
			// once the room is populated.
			ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventRoomObjectGenerated>(this);

			enumeratorQueue.Enable();

			// All of the work above runs on the coroutine's first step; this single yield finishes
			// it one frame later.
			yield return(null);
		}

		public ZRoomCellBaseViewController InstantiateCell(ZRoomCellBaseSettings cellSettings)
		{
			// Null settings or a missing skin give no prefab, and then nothing is created.
			var cellViewController = cellSettings != null && _skin != null ? 
				(ZRoomCellBaseViewController)_skin.instance.GetPrefab(cellSettings.GetType()) : null;

			if (cellViewController != null) {

				var instance = (GameObject.Instantiate(cellViewController.gameObject, _cellsParent.transform) as GameObject).GetComponent<ZRoomCellBaseViewController>();

				if (instance != null) {

					// Init runs before SetRoom, so DoInit overrides cannot use the room or its
					// aspect action yet; the same order is used for objects.
					instance.Init(cellSettings);

					instance.SetRoom(this);
					
					_cells.Add(instance);
				}
			}

			return(cellViewController);
		}
		
		public ZRoomObjectBaseViewController InstantiateObject(ZRoomObjectBaseSettings objectSettings)
		{
			// Unlike the cell path, a missing prefab here is treated as an error, and the else
			// branch throws.
			var objectViewController = (ZRoomObjectBaseViewController)_skin.instance.GetPrefab(objectSettings.GetType());
			
			ZRoomObjectBaseViewController instance = null;

			if (objectViewController != null) {
				
				var gameObject = 
					GameObject.Instantiate<GameObject>(objectViewController.gameObject);

				// SetParent keeps the world position, but Init then sets the local position from
				// the settings.
				gameObject.transform.SetParent(_objectsParent.transform);

				instance = gameObject.GetComponent<ZRoomObjectBaseViewController>();
				
				instance.Init(objectSettings);
				
				instance.SetRoom(this);

				_objects.Add(instance);
			
			} else {
				
				throw new ArgumentNullException(
					string.Format("The skin {0} dosen't contain a prefab for the type {1} in the room {2}",
					              _skin.name, objectSettings.GetType().Name, _settings.id.value));
			}

			return(instance);
		}

		public Vector3 GetWorldPosition(ZVector3 pos)
		{
			// Uses exact ZVector3 equality. If no cell is at pos, the result is the room's
			// position plus the offset from GetLocalPosition, e.g. a room at (10,0,0) with offset
			// (1,2,0) gives (11,2,0).
			var cell = _cells.Find(x => x.position == pos);

			return(cell != null ? cell.transform.position : (this.transform.position + pos.GetLocalPosition()));
		}
		
		public IEnumerable<TCell> GetCells<TCell>() where TCell : ZRoomCellBaseViewController
		{
			// FindAll copies the matches into a new list, so cells added later do not appear in
			// this result.
			return(_cells.FindAll(x => x is TCell).Cast<TCell>());
		}
		
		public IEnumerable<TObject> GetObjects<TObject>() where TObject : ZRoomObjectBaseViewController
		{
			return(_objects.FindAll(x => x is TObject).Cast<TObject>());
		}

		public IEnumerator SetVisible(bool value, float delay, float duration)
		{
			// The flag changes only after the action completes, so isVisible reports the old value
			// while the transition plays.
			yield return(StartCoroutine(CoSetVisibility(value, delay, duration)));

			_isVisible = value;
		}

		public IEnumerator SetVisible(bool value)
		{
			// Uses the delay and duration configured in the inspector.
			yield return(StartCoroutine(CoSetVisibility(value, _visibilityDelay, _visibilityDuration)));
			
			_isVisible = value;
		}
		
		public IEnumerator SetActive(bool value)
		{
			yield return(StartCoroutine(CoSetActive(value)));
			
			_isActive = value;
		}

		#endregion

		#region Internal Members

		public ZRoomSettings settings {
			get {
				return(_settings);
			}
		}

		/// <summary>
		/// Assigned from outside. The modules, cells and event handlers compare each event's room
		/// index with it.
		/// </summary>
		public int indexInDungeon { get; set;}
		
		public bool isVisible {
			get {
				return(_isVisible);
			}
		}
		
		public bool isActive {
			get {
				return(_isActive);
			}
		}
		
		public List<ZRoomObjectBaseViewController> objects {
			get {
				return(_objects);
			}
		}
		
		public List<ZRoomCellBaseViewController> cells {
			get {
				return(_cells);
			}
		}

		public ZExploreModeRoomModule exploreModeRoomModule {
			get {
				return(_exploreModeRoomModule);
			}
		}

		public Vector3 startPosition {

			get {

				// A room without a portal module reports the zero vector.
				var position = Vector3.zero;

				var portalRoomModule = exploreModeRoomModule as ZExploreModePortalRoomModule;

				if (portalRoomModule != null) {
					position = GetWorldPosition(portalRoomModule.startPosition);
				}
					
				return(position);
			}
		}

		#endregion

		#region ZIMessageHandler<ZGpEventRoomObjectGenerated> implementation
		
		public void Handle(ZGpEventRoomObjectGenerated message)
		{
			if (message.roomIndex == this.indexInDungeon) {
			
				try { 
					
					InstantiateObject(message.settings);
				
				} catch(Exception exception) {
					
					// Any failure is rethrown with the settings type, room index and object type
					// in the message, keeping the original as the inner exception.
					throw new ArgumentNullException(
						string.Format("Exception {0} during handle ZGpEventRoomObjectGenerated (settings = {1}, room = {2}, objectType = {3})",
						              exception.Message, message.settings != null ? message.settings.GetType().Name : "null",  message.roomIndex, message.objectType), exception);
				}
			}
		}
		
		#endregion
		
		#region Private Methods

		private IEnumerator CoSetVisibility(bool value, float delay, float duration)
		{
			// The context tells the configured action which object to change and with what value,
			// delay and duration. PlayAction returns the running action, which is then awaited.
			var actionContext = new ZActionContext();
			actionContext.SetupValue("target", gameObject);
			actionContext.SetupValue(ZActionKey.visibility, value);
			actionContext.SetupValue(ZActionKey.delayToBegin, delay);
			actionContext.SetupValue("duration", duration);
			
			var action = _aspectAction.PlayAction(_setVisibleAction, actionContext);
			
			yield return(this.WaitAction(action));
		}

		private IEnumerator CoSetActive(bool value)
		{
			var actionContext = new ZActionContext();
			actionContext.SetupValue("target", gameObject);
			actionContext.SetupValue(ZActionKey.activity, value);
			
			var action = _aspectAction.PlayAction(_setActiveAction, actionContext);
			
			yield return(this.WaitAction(action));
		}

		#endregion
		
		#region Private Members

		private ZRoomViewSkin _skin;

		private ZRoomSettings _settings;
		
		private ZIExploreModeSettings _exploreModeSettings;

		private ZExploreModeRoomModule _exploreModeRoomModule;

		protected List<ZRoomCellBaseViewController> _cells;
		
		private List<ZRoomObjectBaseViewController> _objects;
		
		private bool _isActive;
		
		/// <summary>
		/// A room starts visible and inactive.
		/// </summary>
		private bool _isVisible = true;
		
		private Coroutine _visibilityCoroutine;
		
		private Coroutine _activityCoroutine;

		private ZEnumeratorQueue _enumeratorQueue;

		private static int _xMarginCells = 2;

		private static int _yMarginCells = 3;

		/// <summary>
		/// Lazily reuses a queue component already on this object or adds one, then caches it.
		/// </summary>
		private ZEnumeratorQueue enumeratorQueue {
			
			get {
				
				if (_enumeratorQueue == null) {
					
					_enumeratorQueue = gameObject.GetComponent<ZEnumeratorQueue>();
					
					if (_enumeratorQueue == null) {
						
						_enumeratorQueue = gameObject.AddComponent<ZEnumeratorQueue>();
					}
				}
				
				return(_enumeratorQueue);
			}
		}
		
		#endregion
	}
}
