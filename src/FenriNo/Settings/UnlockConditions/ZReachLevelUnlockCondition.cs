/*
 * Unlock condition holding a level value, parsed from strings like "level-5".
 */
using System;


namespace FenriNo.Settings.UnlockConditions
{
  [Serializable]
  public class ZReachLevelUnlockCondition : ZIUnlockCondition
  {
    public int value;
  }
}
