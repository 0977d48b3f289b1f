/*
 * Brings the client's settings in line with the server by sending the repository's current
 * version. When the server answers that an update is needed, the job downloads each listed bunch
 * file to a temp folder and extracts it into the repository on a worker thread. A coroutine polls
 * the download and the thread every frame and maps their progress onto the splash and loading
 * popups. The worker reports back only through the extract-progress and caught-exception fields.
 * Analytics events mark the start and finish, a retry message box appears on any failure, and the
 * job answers with the outcome.
 */
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Settings.Common.Protocol.V1;
using FenriNo.AppLogic.Settings.Common.Versioning;
using FenriNo.AppLogic.Settings.Common.Serialization;
using FenriNo.Jobs;
using JalriNor;
using JalriNor.Global;
using JalriNor.Network.Client;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Common;
using FenriNo.AppLogic.Loading.Client;
using FenriNo.Menu.Jobs;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Settings.Client
{
    public class ZJobSyncSettings : ZJob<ZAnsSimple>
    {
        #region progress

        /// <summary>
        /// Write-only property: each assignment pushes the value to both the splash and loading
        /// popups, so every progress update reaches the UI through here.
        /// </summary>
        private float progress
        {
            set
            {
                ZUiWidgetsUtility.
                    GetPopupController<ZUiSplashPopupController>(ZUiPopupKey.splashPopup).ShowProgress(value);
                ZUiWidgetsUtility.
                    GetPopupController<ZUiLoadingPopupController>(ZUiPopupKey.loadingPopup).ShowProgress(value);
            }
        }

        #endregion

        private ZISerializer _settingsBunchFileSerializer;
        private ZISettingsRepository _repository;
        private ZSettingsBunchFileLocalStorage _settingsBunchFileLocalStorage;
        private Coroutine _executeCoroutine;

        public ZJobSyncSettings(
            ZISerializer serializer, 
            ZISettingsRepository repository)
        {
            _settingsBunchFileSerializer = serializer;
            _repository = repository;
            // Downloaded bunch files are written under a Temp folder in persistent storage and
            // removed from there after a successful extract.
            _settingsBunchFileLocalStorage = new ZSettingsBunchFileLocalStorage(Path.Combine(Application.persistentDataPath, "Temp"));
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        IEnumerator CoExecute()
        {
            ZSettingsKey.GetSettingsTypes();
            ZObjectExtEvent.SendEvent(this, "settings_download_start");
            var start = DateTime.UtcNow;
            bool result = false;
            string reason = string.Empty;
            // The server decides what to send based on the version the repository reports at this
            // moment.
            var req = new ZClientSyncSettingsRequest()
            {
                version = _repository.GetVersion()
            };
            var syncJob = new ZNetworkJob<ZNetworkJobRequest<ZServerSyncSettingsResponse>.Ans>(new ZNetworkJobRequest<ZServerSyncSettingsResponse>(req, 10), "settings_sync");
            yield return ScheduleAndWaitJob(syncJob);

            // A missing inner answer is treated like an unsuccessful one and goes to the failure
            // branch.
            if (syncJob.ans.innerAns != null && syncJob.ans.innerAns.isSuccessful)
            {
                // Any other answer code from a successful request skips the downloads and leaves
                // reason empty, so it counts as success.
                if (syncJob.ans.innerAns.response.ansCode == ZServerSyncSettingsResponse.Ans.needUpdate)
                {

                    progress = 0.1f;
                    // Progress runs from 0.1 to 1.0, and each file gets an equal share of the
                    // remaining 0.9. Example: with 3 files, portion is 0.3, so file index 1 spans
                    // 0.4 to 0.7. With no files, the float division gives infinity, but the loop
                    // body then never runs.
                    float portion = 0.9f / syncJob.ans.innerAns.response.filesToUpdate.Count;
                    int fIt = 0;

                    foreach (var entry in syncJob.ans.innerAns.response.filesToUpdate)
                    {
                        // Reset for each file because the worker only ever raises it and the
                        // progress formula reads it for the current file.
                        _currentFileExtractProgress = 0;
                        var key = entry.Key; 
                        var url = entry.Value; 
                        // The response body is streamed straight into this key's temp file rather
                        // than held in memory, and the handler is disposed together with the
                        // request.
                        var www = new UnityWebRequest(url)
                        {
                            downloadHandler = new DownloadHandlerFile(_settingsBunchFileLocalStorage.GetFilePath(key)),
                            disposeDownloadHandlerOnDispose = true,
                            timeout = 30
                        };
                        
                        var req_op = www.SendWebRequest();
                        while (!req_op.isDone)
                        {
                            // Downloading fills the first 20% of this file's share. Example: with
                            // portion 0.3, fIt 1 and the request half done, progress is 0.1 + 0.3
                            // + 0.3*0.2*0.5 = 0.43.
                            progress = 0.1f + fIt * portion + portion * 0.2f * req_op.progress;
                            yield return null;
                        }
                        if (!www.isNetworkError && !www.isHttpError)
                        {
                            // Cleared before each thread starts, so only an exception from this
                            // file's extraction is seen below.
                            _extractException = null;
                            // Extraction runs on its own thread so the coroutine can keep updating
                            // the UI; the key is passed as the thread's start argument.
                            var extractThread = new Thread(Extract);
                            extractThread.Start(key);
                            while (extractThread.IsAlive)
                            {
                                // Extraction fills the remaining 80% of the share. Example: with
                                // portion 0.3, fIt 1 and extraction half done, progress is 0.1 +
                                // 0.3 + 0.3*(0.2 + 0.4) = 0.58.
                                progress = 0.1f + fIt * portion + portion * (0.2f + _currentFileExtractProgress * 0.8f);
                                yield return null;
                            }
                            
                            // Read only after IsAlive turns false, so the worker has stopped
                            // writing the field.
                            if (_extractException != null)
                            {
                                reason = _extractException.Message;
                                break;
                            }
                            // Advanced only after a fully extracted file, so the next file's
                            // progress starts where this file's share ends.
                            ++fIt;
                            extractThread = null;
                        }
                        else
                        {
                            reason = www.error;
                            break;
                        }
                    }
                    // done
                    progress = 1f;
                    // The bar is hidden here even when the loop broke on a failure, right after
                    // being set to full.
                    ZUiWidgetsUtility.
                        GetPopupController<ZUiSplashPopupController>(ZUiPopupKey.splashPopup).HideProgress();
                    ZUiWidgetsUtility.
                        GetPopupController<ZUiLoadingPopupController>(ZUiPopupKey.loadingPopup).HideProgress();
                }
                // Once the sync request itself succeeded, result is true only if no file failed.
                // A failed file also shows through reason and the message box.
                result = string.IsNullOrEmpty(reason);
            }
            else
            {
                reason = "UnSuccessful request";
                result = false;
            }
            // Duration is truncated to whole seconds by the int cast. It covers the request,
            // downloads and extracts, but not the message box below.
            var span = DateTime.UtcNow - start;
            var duration = (int)span.TotalSeconds;
            ZObjectExtEvent.SendEvent(this, "settings_download_finish", new Dictionary<string, object>
            {
                {"duration", duration},
                {"result", result}
            });

            // Every failure sets reason, so this covers an unsuccessful request, a download error
            // and an extract exception.
            if (!string.IsNullOrEmpty(reason))
            {
                // The job waits for the box to close before answering. The answer is still result,
                // which is false whenever reason is set.
                yield return ScheduleAndWaitJob(new ZJobShowMessageBox("settings_error_message", "settings_error_title", ZMessageBoxButtons.Retry));
            }
            Fetch(new ZAnsSimple(result));
        }

        private float _currentFileExtractProgress;
        /// <summary>
        /// Worker-thread entry point; it touches the serializer, temp storage, repository and the
        /// two shared fields, but never the UI. A null or empty key does nothing and leaves the
        /// exception null, which the coroutine treats as success.
        /// </summary>
        void Extract(object obj)
        {
            string key = obj as string;
            if (!string.IsNullOrEmpty(key))
            {
                try
                {
                    var input = new ZSettingsBunchInputFile(_settingsBunchFileSerializer, _settingsBunchFileLocalStorage, key);
                    // The callback runs on this thread and writes the field the coroutine polls,
                    // and its values feed the 0.8 extract share.
                    input.ExtractTo(_repository, extractProgress => _currentFileExtractProgress = extractProgress);

                    // Forced to 1 after extraction in case the callback's last report was lower.
                    _currentFileExtractProgress = 1;
                    // The temp file is removed only after a successful extract; a failure leaves
                    // it on disk.
                    _settingsBunchFileLocalStorage.RemoveFile(key);
                }
                catch (Exception e)
                {
                    // Stored rather than rethrown so nothing escapes the thread; the coroutine
                    // turns the exception's message into the failure reason.
                    _extractException = e;
                }
            }
        }

        private Exception _extractException;
    }
}
