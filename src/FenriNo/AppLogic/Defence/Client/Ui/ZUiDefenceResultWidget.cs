/*
 * Shows one defence dungeon result: opponent level, name and power, outcome groups, stolen orbs
 * and gold, per-map damage, and a revenge or retrieve button. Setup stores the result and fills
 * every view; OnButtonClicked later reads that stored result, so Setup must run first.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Pvp.Client;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using JalriNor;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Skeleton;

#endregion

namespace FenriNo.AppLogic.Defence.Client.Ui {
public class ZUiDefenceResultWidget : ZUiBaseWidget {
   #region Opponent

   [Header("Opponent")]
   [SerializeField]
   private Text _opponentLevelText;

   [SerializeField]
   private Text _opponentNameText;

   [SerializeField]
   private Text _opponentPowerText;

   [SerializeField]
   private Text _opponentHealthValueText;

   [SerializeField]
   private ZUiDefenceMapDamageWidget[] _defenceMapDamageWidgets;

   #endregion

   #region Results

   [Space(2)]
   [Header("Results")]
   [SerializeField]
   private GameObject _successfulGroup;

   [SerializeField]
   private GameObject _unSuccessfulGroup;

   [SerializeField]
   private ZUiStarWidget[] _stars;

   [SerializeField]
   private ZUiChartWidget _orbProbabilityWidget;

   [SerializeField]
   private Text _orbProbabilityUpgradeValueText;

   #endregion

   #region Resources

   [Space(2)]
   [Header("Resources")]
   [SerializeField]
   private GameObject _orbsGroup;

   [SerializeField]
   private ZUiOrbWidget _orbWidget;

   [SerializeField]
   private Text _orbsValueText;

   [SerializeField]
   private Text _goldText;

   #endregion

   #region Revenge

   [SerializeField]
   private ZButton _revengeButton;

   [SerializeField]
   private Text _buttonText;

   [SerializeField]
   private Image _revengeIcon;

   [SerializeField]
   private Image _retriveIcon;

   /// <summary>
   /// Set only by Setup; it stays null until then, and both data and OnButtonClicked read it.
   /// </summary>
   private ZProfileDataDefenceDungeonResult _result;

   public ZButton revengeButton => _revengeButton;

   #endregion

   #region Getter

   public ZProfileDataDefenceDungeonResult data => _result;

   #endregion

   #region Setup

   public void Setup(ZProfileDataDefenceDungeonResult result) {
      _result = result;
      
      _opponentLevelText.text = result.userLevel.ToString("D");
      _opponentNameText.text = result.userName;
      _opponentPowerText.text = ZMenuUtils.GetString(result.userPower);

      _successfulGroup.SetActive(!result.isSuccessful);
      _unSuccessfulGroup.SetActive(result.isSuccessful);

      _orbsGroup.SetActive(result.stolenOrb > 0);

      // The button shows only while the result is not yet revenged, and its label uses the
      // retrieve text when any orb was stolen, else the revenge text.
      _revengeButton.gameObject.SetActive(!result.isRevenged);
      _buttonText.text = result.stolenOrb > 0
         ? ZLocalization.String("defense_popup_button_retrive")
         : ZLocalization.String("defense_popup_button_revenge");

      // While not revenged, exactly one icon shows (stolenOrb 3 gives retrieve, 0 gives revenge);
      // once revenged, both are hidden along with the button.
      if (!result.isRevenged){
         _retriveIcon.gameObject.SetActive(result.stolenOrb > 0);
         _revengeIcon.gameObject.SetActive(result.stolenOrb <= 0);
      }
      else{
         _retriveIcon.gameObject.SetActive(false);
         _revengeIcon.gameObject.SetActive(false);
      }
      // The orb widget is only filled when orbs were stolen; otherwise the orbs group is hidden,
      // so its old values are not seen.
      if (result.stolenOrb > 0) {
         _orbWidget.value = result.stolenOrb;
         _orbWidget.isVisible = true;
         _orbsValueText.text = ZMenuUtils.GetString(result.stolenOrb);
      }

      _goldText.text = ZMenuUtils.GetString(result.stolenGold);

      // Every widget is cleaned before any is set up, so none keeps data from an earlier result.
      Array.ForEach(_defenceMapDamageWidgets, x => { x.Cleanup(); });

      // Widget i gets map i and the damage of room i, or null past either list's end; with three
      // widgets and two maps, the third gets a null map.
      for (var i = 0; i < _defenceMapDamageWidgets.Length; i++) {
         _defenceMapDamageWidgets[i].Setup(result.defenceMaps.Count > i ? result.defenceMaps[i] : null,
            result.roomResults.Count > i ? result.roomResults[i].inflictedDamageObjects : null
         );
      }
   }

   #endregion

   #region Ui event

   /// <summary>
   /// The event name follows the same orb test as the button label, and the popup is hidden only
   /// after the revenge job is scheduled.
   /// </summary>
   public void OnButtonClicked() {
      var entries = new Dictionary<string, object> {
         {"gold_stole", _result.stolenGold},
         {"stone_power_stole", _result.stolenOrb},
      };
      this.SendEvent(_result.stolenOrb > 0 ? "retrieve_button_clicked" : "revenge_button_clicked", entries);

      var job = new ZJobRevenge(_result);
      job.Schedule(null);

      ZNewGlob<ZUiManager>.instance.TryHidePopup("defence_results_popup", "revenge");
   }

   #endregion
}
}
