/*
 * Unlock condition holding one integer value; the string parser never produces it.
 */
using System;


namespace FenriNo.Settings.UnlockConditions
{
  [Serializable]
  public class ZReachOrbsValueUnlockCondition : ZIUnlockCondition
  {
    public int value;
  }
}
