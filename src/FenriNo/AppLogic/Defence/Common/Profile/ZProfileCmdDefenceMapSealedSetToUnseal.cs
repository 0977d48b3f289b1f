/*
 * Profile command that carries a sealed map. Cloning deep-copies the map through its own Clone,
 * and a target of another command type is left untouched.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile
{
    [Serializable]
    public class ZProfileCmdDefenceMapSealedSetToUnseal : ZProfileCmd
    {
        public ZDefenceMapSealedSettings map;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var to = toObject as ZProfileCmdDefenceMapSealedSetToUnseal;
            if(to != null)
            {
                to.map = this.map != null ? this.map.Clone() as ZDefenceMapSealedSettings : null;
            }
        }
    }
}
