/*
 * Drives a camera that follows the hero. It listens for hero-moved events on the "gameplay" bus
 * and plays a move action toward each new position. When the border is enabled, each target is
 * shifted so the view stays inside a rectangle built from the active room's cells and the current
 * view. The last instance to run Awake is exposed through current.
 */
using UnityEngine;
using FenriNo.Common.Messaging;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;
using FenriNo.Skeleton;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Ext.Gameplay.Dungeon.Room;
using FenriNo.Gameplay.Common.Events.Room.Object;

namespace FenriNo.Gameplay.View.Camera
{
	[RequireComponent (typeof (UnityEngine.Camera))]
    public class ZCameraTargetFollowController : MonoBehaviour, 
    ZIEventHandler<ZGpEventHeroMoved>,
    ZIMessageHandler<ZGpEventHeroMoved>
    {
        [SerializeField] private ZAspectAction _aspectAction;
        [SerializeField] private ZAction _moveAction;
        [SerializeField] private UnityEngine.Camera _blurCamera;
        /// <summary>
        /// A target closer than this distance to the camera's current position is ignored and no
        /// move plays.
        /// </summary>
        [SerializeField] private float _cameraSensitivity = 0.1f;

        public Rect borderRect { get; private set; }

        private static ZCameraTargetFollowController _current;
        public static ZCameraTargetFollowController current
        {
            get
            {
                return _current;
            }
        }

        private ZAction _playedAction;

        /// <summary>
        /// Casts rays through the corners of the camera's pixel rect and takes the points one unit
        /// along them, dropping z. The result depends on the camera's current position.
        /// </summary>
        public UnityEngine.Rect worldRect
        {
            get
            {
                Vector2 min = (Vector2)_camera.ScreenPointToRay(_camera.pixelRect.min).GetPoint(1f);
                Vector2 max = (Vector2)_camera.ScreenPointToRay(_camera.pixelRect.max).GetPoint(1f);

                return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
            }
        }

        /// <summary>
        /// _camera is assigned only here, so Enable, Disable, worldRect and every method that uses
        /// them need Awake to have run first.
        /// </summary>
        private void Awake()
        {
            ZEventBus.GetBus("gameplay").RegisterHandler(this);

            _current = this;
            _camera = GetComponent<UnityEngine.Camera>();
        }

        private UnityEngine.Camera _camera;
        private bool _isBorderEnabled;

        public void Enable()
        {
            _camera.enabled = true;
            _blurCamera.enabled = true;
        }

        public void Disable()
        {
            _camera.enabled = false;
            _blurCamera.enabled = false;
        }

        public void DisableBorder()
        {
            _isBorderEnabled = false;
        }

        public void EnableBorder()
        {
            _isBorderEnabled = true;

            UpdateActiveRoom();
        }

        /// <summary>
        /// The room rectangle is the min and max cells widened by the margin cells. The camera is
        /// first centred on the room so that worldRect measures the view there. The border is the
        /// union of the room and view rectangles, so a room smaller than the view yields a border
        /// equal to the view. The camera then moves instantly to the room's start position.
        /// </summary>
        public void UpdateActiveRoom()
        {
            ZRoomViewController roomView = ZNewGlob<ZDungeonViewFactory>.instance.current.activeRoom;

            Vector2 min = (Vector2)roomView.GetWorldPosition(ZRoomSettingsExt.GetMinCell(roomView.settings) - new FenriNo.Settings.Core.ZVector3(ZRoomViewController.xMarginCells, ZRoomViewController.yMarginCells, 0));
            Vector2 max = (Vector2)roomView.GetWorldPosition(ZRoomSettingsExt.GetMaxCell(roomView.settings) + new FenriNo.Settings.Core.ZVector3(ZRoomViewController.xMarginCells, ZRoomViewController.yMarginCells, 0));
            Rect roomRect = Rect.MinMaxRect(min.x, min.y, max.x, max.y);

            //Setup position to room center
            transform.position = new Vector3(roomRect.center.x, roomRect.center.y, transform.position.z);
            //Setup border size;
            float xMin = roomRect.xMin < worldRect.xMin ? roomRect.xMin : worldRect.xMin;
            float yMin = roomRect.yMin < worldRect.yMin ? roomRect.yMin : worldRect.yMin;
            float xMax = roomRect.xMax > worldRect.xMax ? roomRect.xMax : worldRect.xMax;
            float yMax = roomRect.yMax > worldRect.yMax ? roomRect.yMax : worldRect.yMax;
            borderRect = Rect.MinMaxRect(xMin, yMin, xMax, yMax);

            SetPosition(roomView.startPosition, 0);
        }

        #region ZIEventHandler<ZGpEventHeroMoved> implementation
        /// <summary>
        /// Events for rooms that have no view are ignored.
        /// </summary>
        public void Handle(ZGpEventHeroMoved message)
        {
            ZRoomViewController roomView = ZNewGlob<ZDungeonViewFactory>.instance.current.GetRoomView(message.roomIndex);

            if (roomView != null)
            {
                Vector3 worldPosition = roomView.GetWorldPosition(message.to);

                SetPosition(worldPosition);
            }
        }
        #endregion

        /// <summary>
        /// Works out the rectangle the camera would show after moving by the offset. With the
        /// border enabled, each axis shifts the centre back inside the border. For example, with
        /// borderRect.xMin 0 and cameraRect.xMin -2, centerX grows by 2. On each axis the min edge
        /// is checked before the max edge.
        /// </summary>
        private void SetPosition(UnityEngine.Vector3 position, float duration = 2)
        {
            Vector2 offset = (Vector2)(position - transform.position);
            UnityEngine.Rect cameraRect = new UnityEngine.Rect(worldRect.min + offset, worldRect.size);

            float centerX = cameraRect.center.x;
            float centerY = cameraRect.center.y;

            if (_isBorderEnabled == true)
            {
                if(borderRect.xMin > cameraRect.xMin)
                {
                    centerX -= cameraRect.xMin - borderRect.xMin;
                }
                else if (borderRect.xMax < cameraRect.xMax)
                {
                    centerX -= cameraRect.xMax - borderRect.xMax;
                }

                if (borderRect.yMin > cameraRect.yMin)
                {
                    centerY -= cameraRect.yMin - borderRect.yMin;
                }
                else if (borderRect.yMax < cameraRect.yMax)
                {
                    centerY -= cameraRect.yMax - borderRect.yMax;
                }
            }

            // The sensitivity test uses the unclamped target, not the clamped centre.
            if(Vector3.Distance(position, transform.position) > _cameraSensitivity)
            {
                // A move still running is ended before the new one starts, so two moves never play
                // at once.
                if (_playedAction != null && _playedAction.isBegun)
                {
                    _playedAction.End();
                }

                // The camera's own z is kept so that only x and y change.
                position = new UnityEngine.Vector3(centerX, centerY, transform.position.z);
                ZActionContext actionContext = new ZActionContext();
                actionContext.SetupValue(ZActionKey.to, position);
                actionContext.SetupValue("duration", duration);
                _playedAction = _aspectAction.PlayAction(_moveAction, actionContext);
            }
        }
	}
}
