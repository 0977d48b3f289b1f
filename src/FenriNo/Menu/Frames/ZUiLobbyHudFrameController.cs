/*
 * Exposes the lobby HUD's level, gold, gems and keys widgets. Before each show, it fills them from
 * the progress and consumables managers: the level, the XP against the next level's XP as maximum,
 * and the current gold, gems and keys.
 */
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Progress.Client;
using FenriNo.Menu.Widgets.Hud;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Frames
{
    // ReSharper disable once InconsistentNaming
    public class ZUiLobbyHudFrameController : ZUiBaseWidget
    {
        [UnityEngine.SerializeField]
        private ZUiLevelWidget _levelWidget;

        [UnityEngine.SerializeField] 
        private ZUiGoldWidget _goldWidget;

        [UnityEngine.SerializeField] 
        private ZUiGemsWidget _gemsWidget;

        [UnityEngine.SerializeField]
        private ZUiKeysWidget _keysWidget;

        public ZUiLevelWidget levelWidget
        {
            get { return _levelWidget; }
        }

        public ZUiGoldWidget goldWidget
        {
            get { return _goldWidget; }
        }

        public ZUiGemsWidget gemsWidget
        {
            get { return _gemsWidget; }
        }

        public ZUiKeysWidget keysWidget
        {
            get { return _keysWidget; }
        }

        /// <summary>
        /// Values are copied once per show; nothing here refreshes them while the frame stays
        /// visible.
        /// </summary>
        protected override void DoWillShow(object context)
        {
            _levelWidget.value = ZProgressManager.instance.currentLevel;
            _levelWidget.xpWidget.value = ZProgressManager.instance.currentXp;
            // For example, currentXp 40 and nextLevelXp 100 set the bar to 40 of 100.
            _levelWidget.xpWidget.maxValue = ZProgressManager.instance.nextLevelXp;
            _goldWidget.value = ZConsumablesManager.instance.goldValue;
            _gemsWidget.value = ZConsumablesManager.instance.gemsValue;
            _keysWidget.value = ZConsumablesManager.instance.currentKeys;
        }
    }
}
