/*
 * Logs in through the profile commands. It registers for the success and failure events and reads
 * the saved profile id from ZPlayerPrefs. Only when no id is saved does it show the name popup and
 * wait for it to hide. It then publishes the login command and waits for either event. The success
 * handler stores the id and hands the profile to ZProfileManager; on failure the coroutine shows
 * the error in a message box. _ans starts false and is replaced with the outcome at the end.
 */
using System.Collections;
using UnityEngine;
using FenriNo.Jobs;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups;
using FenriNo.Profile.Commands;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Profile.Events;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using JalriNor.Localization;
using FenriNo.Gameplay.Controller;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using ZEventBus = FenriNo.Common.Messaging.ZEventBus;
using ZCommandBus = FenriNo.Common.Messaging.ZCommandBus;

namespace FenriNo.Profile.Jobs
{
    //  Login to cloud. The flow is following
    //  1.  Check saved profile id in device storage
    //  2.  No profile id - show 'enter name' popup
    //  2.1 Send profile id and user name to cloud
    //  2.2 Show cloud's error to user
    //  2.3 Successful login setup ZProfileManager data and save id to device storage.
    public class ZJobLogin : ZNetworkJob<ZAnsSimple>, ZIEventHandler<ZProfileEventLoginSuccessful>, ZIEventHandler<ZProfileEventLoginFailed>
    {
        /// <summary>
        /// ZPlayerPrefs key where a successful login stores the profile id.
        /// </summary>
        private const string _kPlayerPrefsProfileIdKey = "profileId";
        /// <summary>
        /// Set by either login handler; ends the wait after the command.
        /// </summary>
        private bool _hasAnswer;
        private bool _isSuccessful;
        private ZProfileData _profileData;
        private string _error;
        private bool _popupEnterNameDidHide;

        public ZJobLogin()
        {
        }

        protected override IEnumerator CoExecute()
        {   
            // The answer stays false if the coroutine is stopped before the end.
            _ans = new ZAnsSimple(false);

            ZNewGlob<ZEventBus>.instance.RegisterHandler<ZProfileEventLoginSuccessful>(this);
            ZNewGlob<ZEventBus>.instance.RegisterHandler<ZProfileEventLoginFailed>(this);
            
            string profileId = ZPlayerPrefs.GetString(_kPlayerPrefsProfileIdKey, string.Empty);
            string userName = string.Empty;

            // With a saved id, userName is sent empty and no popup is shown.
            if (string.IsNullOrEmpty(profileId))
            {
                // Show 'enter name popup'
                ZUiBaseWidget popup = ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.enterNamePopup);
                ZUiEnterNamePopupController enterNamePopupContoller = popup.GetComponent<ZUiEnterNamePopupController>();
                // Handler removed after the wait, so the popup does not keep a reference to this
                // job.
                enterNamePopupContoller.eventDidHide += OnPopupEnterNameDidHide;

                yield return new WaitWhile(() => !_popupEnterNameDidHide);

                enterNamePopupContoller.eventDidHide -= OnPopupEnterNameDidHide;

                // Get entered name
                userName = enterNamePopupContoller.enteredName;

                yield return null;
            }

            // Reset just before publishing, so only an answer to this command ends the wait.
            _hasAnswer = false;

            ZProfileCmdLogin cmdLogin = new ZProfileCmdLogin {profileId = profileId, userName = userName};
            ZNewGlob<ZCommandBus>.instance.Publish(cmdLogin);

            yield return new WaitWhile(() => !_hasAnswer);

            if (!_isSuccessful)
            {
                ZJobShowMessageBox jobShow = new ZJobShowMessageBox(_error, ZLocalization.String("login_failed_header"), ZMessageBoxButtons.RetryCancel);
                // Waits until the message box job finishes; the answer below is still false.
                yield return ScheduleAndWaitJob(jobShow);
            }

            ZNewGlob<ZEventBus>.instance.UnRegisterHandler<ZProfileEventLoginSuccessful>(this);
            ZNewGlob<ZEventBus>.instance.UnRegisterHandler<ZProfileEventLoginFailed>(this);

            _ans = new ZAnsSimple(_isSuccessful);
        }
        
        public void Handle(ZProfileEventLoginSuccessful message)
        {
            _hasAnswer = true;
            _isSuccessful = true;
            _profileData = message.profileData;
            // Saving the id lets a later login skip the name popup.
            ZPlayerPrefs.SetString(_kPlayerPrefsProfileIdKey, _profileData.id);
            ZNewGlob<ZProfileManager>.instance.Set(_profileData);
        }
        
        public void Handle(ZProfileEventLoginFailed message)
        {
            _hasAnswer = true;
            _isSuccessful = false;
            _error = message.error;
        }
        
        private void OnPopupEnterNameDidHide(ZUiBaseWidget sender, object o)
        {
            _popupEnterNameDidHide = true;
        }
    }
}
