/*
 * Unlock condition that groups several other conditions in one list. The constructor starts the
 * list empty rather than null.
 */
using System;
using System.Collections.Generic;


namespace FenriNo.Settings.UnlockConditions
{


  [Serializable]
  public class ZPveComboUnlockCondition : ZIUnlockCondition
  {

    #region data

    public List<ZIUnlockCondition> conditionList;

    #endregion


    #region .ctor

    public ZPveComboUnlockCondition()
    {
      conditionList = new List<ZIUnlockCondition>();
    }

    #endregion


  }

}
