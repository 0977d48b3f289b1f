/*
 * Shows the popup for a newly unlocked PvE location by spawning a map frame widget from the shared
 * pool container into the image frame and initialising it with the skin that the PvE manager gives
 * for that location. Both buttons hide the popup, and only OK then opens the PvE screen.
 */
using UnityEngine;
using FenriNo.AppLogic.Defence.Client.Ui;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.Settings.Core;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public class ZUiPveLocationUnlockedPopupController : ZUiBaseWidget
    {
        #region Inspector
        
        [SerializeField] private GameObject _imageMapFrame;

        #endregion

        #region Unity API

        protected override void DoWillShow(object context)
        {
            // The show context must be the location id as a string, because the cast throws for
            // any other type.
            string locationId = (string)context;
            // The widget comes from the pool and is parented under the image frame, so it shows
            // inside the popup.
            var frame = ZNewGlob<FenriNo.Common.Utils.ZPoolContainer>.instance
                .GetPool<ZUiDefenceMapUnsealedWidget>()
                .Spawn(Vector3.zero, Quaternion.identity, _imageMapFrame.transform)
                .GetComponent<ZUiDefenceMapUnsealedWidget>();
            
            // Only the skin depends on the location, and the id is a fresh Guid on every show.
            var settings = new ZDefenceMapUnsealedSettings
            {
                rarity = 0,
                currentDurability = -1,
                initialDurability = -1,
                skin = ZNewGlob<ZPveManager>.instance.GetSkinIndex(locationId),
                roomId = new ZGameplayId {value = "room_1"},
                id = System.Guid.NewGuid().ToString()
            };
            frame.Init(settings);
        }

        #endregion

        #region Public API

        /// <summary>
        /// The popup is hidden before the PvE screen is requested.
        /// </summary>
        public void OnOkButtonClicked()
        {
            Close();
            ZNewGlob<ZUiManager>.instance.ShowScreen("pve_screen", null);
        }

        public void OnCloseButtonClicked()
        {
            Close();
        }

        #endregion

        #region Private API

        private void Close()
        {
            ZNewGlob<ZUiManager>.instance.TryHidePopup("location_unlocked_popup", null);
        }

        #endregion
    }
}
