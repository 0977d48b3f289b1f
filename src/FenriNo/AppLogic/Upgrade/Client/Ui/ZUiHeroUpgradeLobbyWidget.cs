/*
 * Drives the lobby entry for the Dungeon upgrade group. Each UpdateState call polls
 * ZUpgradesManager. While that group's upgrade is executing, it shows a progress bar and runs a
 * timer. It lights a notification whenever an upgrade is available. DoWillShow resets the bar and
 * the notification before the first poll.
 */
namespace FenriNo.AppLogic.Upgrade.Client.Ui {

using UnityEngine;
using UnityEngine.UI;

using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;

using JalriNor;
using JalriNor.Skeleton;


public class ZUiHeroUpgradeLobbyWidget : ZUiInteractableWidget, ZIUpdatable {
    [SerializeField]
    private ZButton _button;
    [SerializeField]
    private GameObject _progressGroup;
    [SerializeField]
    private ZUiProgressBarWidget _progressBarWidget;
    [SerializeField]
    private ZUiTimerWidget _timer;
    [SerializeField]
    private GameObject _notification;
    [SerializeField]
    private GameObject _goHeroOnThrone;



    protected override void DoWillShow(object context){
        base.DoWillShow(context);

        _progressBarWidget.value = 0;
        _notification.SetActive(false);
    }

    protected override void DoSetInteraction(bool value){
        _button.interactable = value;
    }



    public void UpdateState(){
        //HERO UPGRADE

        if(ZUpgradesManager.instance.IsExecuting(ZUpgradeGroup.Dungeon)){
            ZUpgradesManager.ZUpgradeProgress upgradeProgress = ZUpgradesManager.instance.GetUpgradeProgress(ZUpgradeGroup.Dungeon);
            // Once progress reaches 1 while still executing, neither branch runs, so the progress
            // group, bar and timer keep whatever state the previous call left.
            if(upgradeProgress.value < 1f){
                _progressGroup.SetActive(true);

                // This guard keeps the running timer from being restarted on every poll.
                if(!_timer.isBegun){
                    _timer.Begin();
                }
                _progressBarWidget.value = upgradeProgress.value;
            }
        }else{
            _progressGroup.SetActive(false);

            _timer.TryEnd();
        }

        bool isAvailable = ZUpgradesManager.instance.IsUpgradeAvailable(ZUpgradeGroup.Dungeon);
        _notification.SetActive(isAvailable);
    }

    public void SetHeroVisibilty(bool isVisible)
    {
        _goHeroOnThrone.SetActive(isVisible);
    }
}

}
