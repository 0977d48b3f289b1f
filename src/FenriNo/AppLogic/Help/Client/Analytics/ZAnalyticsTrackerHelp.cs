/*
 * Records an analytics event each time the help popup is shown. DoBegin subscribes a handler to
 * popup-shown events and DoEnd removes the same handler. The handler keeps only the help popup and
 * logs a help-opened event carrying the show-context key.
 */
using FenriNo.AppLogic.Time.Common;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Help.Client.Analytics
{
    /// <summary>
    /// Класс, отвечающий за логирование событий связанных со справочным разделом.
    /// </summary>
    public class ZAnalyticsTrackerHelp : JalriNor.Global.ZAnalyticsTrackerT<ZAnalyticsEventHelp>
    {
        /* Methods (protected)
		-------------------------------------*/
        protected override void DoBegin()
        {
            this.SubscribeEvent("popup_did_show", OnPopupDidShow);
        }
        protected override void DoEnd()
        {
            this.TryUnsubscribeEvent("popup_did_show", OnPopupDidShow);
        }
        private void OnPopupDidShow(JalriNor.Global.ZEventContext eventContext)
        {
            if(eventContext.GetValue<string>("popup_name") == ZUiPopupKey.helpPopup)
			{
                // The show context is read as object and cast with as, so a context that is not a
                // string gives a null key rather than an exception.
                var key = eventContext.GetValue<object>("ui_show_context") as string;
                TrackEvent("help_opened", "key", key);
			}
        }
    }
}
