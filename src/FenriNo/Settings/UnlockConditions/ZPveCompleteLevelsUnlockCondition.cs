/*
 * Unlock condition naming a location and the level numbers to complete there.
 */
using System;
using System.Collections.Generic;


namespace FenriNo.Settings.UnlockConditions
{


  [Serializable]
  public class ZPveCompleteLevelsUnlockCondition : ZIUnlockCondition
  {


    #region data

    public string locationId;

    public List<int> levelsToComplete;

    #endregion


  }
}
