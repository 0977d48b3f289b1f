/*
 * Profile command that carries a map typed as the base map settings, so any map kind fits. Cloning
 * copies it through Clone, which keeps its runtime type.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile
{
    [Serializable]
    public class ZProfileCmdDefenceMapSell : ZProfileCmd
    {
        public ZDefenceMapBaseSettings map;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var to = toObject as ZProfileCmdDefenceMapSell;
            if(to != null)
            {
                to.map = this.map != null ? this.map.Clone() as ZDefenceMapBaseSettings : null;
            }
        }
    }
}
