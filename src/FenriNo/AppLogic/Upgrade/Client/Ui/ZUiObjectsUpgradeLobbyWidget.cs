/*
 * Drives the lobby entry for unsealing defence maps and shows a staged picture of how worn the two
 * defence maps are. While an unsealing job exists and is unfinished, UpdateState shows the
 * progress bar, runs the timer and plays a light effect; otherwise it hides them. It then picks
 * the one stage object to show. DoWillShow resets the bar and notification and picks the stage
 * once, so the right stage shows before the first poll.
 */
namespace FenriNo.AppLogic.Upgrade.Client.Ui {

using System;

using UnityEngine;
using UnityEngine.UI;

using FenriNo.AppLogic.Defence.Client;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Settings.Ext;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;

using JalriNor;
using JalriNor.Skeleton;


public class ZUiObjectsUpgradeLobbyWidget : ZUiInteractableWidget, ZIUpdatable {
    [SerializeField]
    private ZButton _button;
    [SerializeField]
    private GameObject[] _stages;
    [SerializeField]
    private GameObject _progressGroup;
    [SerializeField]
    private ZUiProgressBarWidget _progressBarWidget;
    [SerializeField]
    private ZUiTimerWidget _timer;
    [SerializeField]
    private GameObject _notification;
    [SerializeField]
    private ParticleSystem _particleLight;



    protected override void DoWillShow(object context){
        base.DoWillShow(context);

        _progressBarWidget.value = 0;
        _notification.SetActive(false);
        // Every stage is hidden first, so only the one chosen next stays active.
        Array.ForEach(_stages, stage => stage.SetActive(false));
        int activeStage = GetActiveStage();
        _stages[activeStage].SetActive(true);
    }

    protected override void DoSetInteraction(bool value){
        _button.interactable = value;
    }



    public void UpdateState(){
        //ENCHANT
        {
            if(ZDefenceManager.instance.unsealingJob != null){
                float defenceProgress = ZDefenceManager.instance.unsealingProgress;
                if(defenceProgress < 1f){
                    _progressGroup.SetActive(true);

                    // Starting only when not yet begun keeps repeated polls from restarting the
                    // timer.
                    if(!_timer.isBegun){
                        _timer.Begin();
                    }
                    _progressBarWidget.value = defenceProgress;
                    _particleLight.Play();
                }
            }else{
                _progressGroup.SetActive(false);
                _particleLight.Stop();

                _timer.TryEnd();
            }

            bool isAvailable = ZDefenceManager.instance.HasMapToUnseal();
            _notification.SetActive(isAvailable);
        }

        //STAGE
        {
            Array.ForEach(_stages, stage => stage.SetActive(false));
            int activeStage = GetActiveStage();
            _stages[activeStage].SetActive(true);
        }
    }

    /// <summary>
    /// Maps the mean weariness of both defence maps to a stage index by splitting the range into
    /// equal bands, one per stage. With 4 stages each band is 0.25, so weariness 0.6 and 0.2
    /// average to 0.4, and 0.4 / 0.25 = 1.6 truncates to stage 1.
    /// </summary>
    private int GetActiveStage(){
        ZDefenceGeneralSettings defenceTable = ZSettingsManager.instance.GetSettings<ZDefenceGeneralSettings>();
        float weariness1 = ZDefenceManager.instance.firstDefenceMap.GetWeariness(defenceTable);
        float weariness2 = ZDefenceManager.instance.secondDefenceMap.GetWeariness(defenceTable);
        float weariness = weariness1 * 0.5f + weariness2 * 0.5f;
        float value = 1f / _stages.Length;
        // Weariness of 1 would give an index past the end (1.0 / 0.25 = 4), so the index is
        // clamped to the last stage. The array needs at least one stage.
        return Math.Min(_stages.Length - 1, (int)(weariness / value));
    }
}

}
