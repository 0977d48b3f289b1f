/*
 * Gate cell view made of a child floor view plus front or side gate art chosen by border type.
 * Open and Close each start a coroutine that puts the visible gate art into an action context and
 * plays the configured door action through _aspectAction. When that action ends, the coroutine
 * records the new open state. Init must run first, because both coroutines read the stored
 * settings to pick the art.
 */
using System.Collections;
using UnityEngine;
using FenriNo.Settings.Dungeon;
using JalriNor.Logic.Actions;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZRoomCellGateViewController : ZRoomCellBaseViewController<ZRoomCellGateSettings>
    {
        #region Serialized fields

        /// <summary>
        /// Child floor view that this gate initialises in DoInit and disposes in DoDispose, so its
        /// lifetime follows the gate's.
        /// </summary>
        [SerializeField] private ZRoomCellFloorViewController _floorViewController;
        [SerializeField] private GameObject _gateFrontContent;
        [SerializeField] private GameObject _gateSideContent;

        [SerializeField] private ZAction _openDoorAction;
        [SerializeField] private ZAction _closeDoorAction;

        #endregion

        #region Fields

        /// <summary>
        /// False until the first open action completes; it changes only at the end of CoOpen or
        /// CoClose, not when they start.
        /// </summary>
        private bool _isOpened;

        #endregion

        #region Properties

        public bool isOpened
        {
            get
            {
                return _isOpened;
            }
        }
        #endregion

        #region Interface methods

        public void Open()
        {
            StartCoroutine(CoOpen());
        }

        public void Close()
        {
            StartCoroutine(CoClose());
        }

        #endregion

        #region Override methods

        protected override void DoInit(ZRoomCellGateSettings settings)
        {
            // The floor under a gate is always General, so it receives a random sprite (and random
            // rotation if enabled) and never shows the grill.
            _floorViewController.Init(new ZRoomCellFloorSettings { floorType = ZFloorType.General, positionInRoom = settings.positionInRoom.Clone() });

            name = string.Format("cell_entrance_{0}", settings.positionInRoom);

            // Top and Bottom borders use the front art, and Left and Right use the side art. Exactly
            // one is active for those four border types.
            _gateFrontContent.SetActive(settings.borderType == ZBorderType.Bottom || settings.borderType == ZBorderType.Top);
            _gateSideContent.SetActive(settings.borderType == ZBorderType.Right || settings.borderType == ZBorderType.Left);
        }

        /// <summary>
        /// Disposes the child floor view that DoInit initialised.
        /// </summary>
        protected override void DoDispose()
        {
            _floorViewController.Dispose();
        }

        #endregion

        #region Coroutines methods

        private IEnumerator CoOpen()
        {
            ZActionContext context = new ZActionContext();

            // Left and Right borders hide the side art; every other border type hides the front
            // art, which the open action receives under "target_hide".
            context.SetupValue("target_hide", settings.borderType == ZBorderType.Left || settings.borderType == ZBorderType.Right ? _gateSideContent : _gateFrontContent);

            ZAction action = _aspectAction.PlayAction(_openDoorAction, context);

            yield return ZMonoBehaviourExtAction.WaitAction(this, action);

            // Set only after the action finishes, so isOpened keeps reporting the old state while
            // the door is still animating.
            _isOpened = true;
        }

        private IEnumerator CoClose()
        {
            ZActionContext context = new ZActionContext();

            // Mirrors CoOpen: the same art choice is passed under "target_show" for the close
            // action, and the flag clears only after the action ends.
            context.SetupValue("target_show", settings.borderType == ZBorderType.Left || settings.borderType == ZBorderType.Right ? _gateSideContent : _gateFrontContent);

            ZAction action = _aspectAction.PlayAction(_closeDoorAction, context);

            yield return ZMonoBehaviourExtAction.WaitAction(this, action);

            _isOpened = false;
        }

        #endregion
    }
}
