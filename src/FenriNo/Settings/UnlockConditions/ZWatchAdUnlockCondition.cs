/*
 * Unlock condition holding a count, parsed from strings like "ads-3".
 */
using System;


namespace FenriNo.Settings.UnlockConditions
{
  [Serializable]
  public class ZWatchAdUnlockCondition : ZIUnlockCondition
  {
    public int times;
  }
}
