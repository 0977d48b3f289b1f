/*
 * Unlock condition holding a gem price, parsed from strings like "gems-50".
 */
using System;


namespace FenriNo.Settings.UnlockConditions
{
  [Serializable]
  public class ZBuyForGemsUnlockCondition : ZIUnlockCondition
  {
    public int price;
  }
}
