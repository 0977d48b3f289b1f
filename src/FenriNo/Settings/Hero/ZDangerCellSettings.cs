/*
 * Serializable record of a cell position and the ids and names of what attacks it, with a Clone
 * that copies each list entry.
 */
using System;

using System.Collections.Generic;

using FenriNo.Settings.Core;

namespace FenriNo.Settings.Hero
{
    [Serializable]
    public class ZDangerCellSettings : ICloneable
    {
        public ZVector3 position;
        public List<ZGameplayId> attackerIds;
        public List<string> attackerNames;
    
        public ZDangerCellSettings()
        {
            // Only the id list is created here; attackerNames stays null until assigned, and Clone
            // keeps it null.
            this.attackerIds = new List<ZGameplayId>();
        }

        public object Clone()
        {
            // position is cloned without a null check, so it must be set before Clone is called.
            // Null ids stay null in the copy, while null names become empty strings.
            var clone = new ZDangerCellSettings
            {
                position = (ZVector3)this.position.Clone(),
                attackerIds = this.attackerIds != null ? new List<ZGameplayId>() : null,
                attackerNames = this.attackerNames != null ? new List<string>() : null,
            };
            if (this.attackerIds != null)
            {
                foreach (var value in this.attackerIds)
                {
                    clone.attackerIds.Add(value != null ? value.Clone() as ZGameplayId : null);
                }
            }
            if (this.attackerNames != null)
            {
                foreach (var value in this.attackerNames)
                {
                    clone.attackerNames.Add(string.IsNullOrEmpty(value) ? string.Empty : string.Copy(value));
                }
            }
            return clone;
        }
    }
}
