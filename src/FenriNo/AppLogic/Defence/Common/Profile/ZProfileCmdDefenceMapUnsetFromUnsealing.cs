/*
 * Profile command that carries a map typed as the base map settings. Cloning deep-copies the map
 * through its Clone, which keeps its runtime type.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile
{
    [Serializable]
    public class ZProfileCmdDefenceMapUnsetFromUnsealing : ZProfileCmd
    {
        public ZDefenceMapBaseSettings map;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var to = toObject as ZProfileCmdDefenceMapUnsetFromUnsealing;
            if (to != null)
            {
                to.map = this.map != null ? this.map.Clone() as ZDefenceMapBaseSettings : null;
            }
        }
    }
}
