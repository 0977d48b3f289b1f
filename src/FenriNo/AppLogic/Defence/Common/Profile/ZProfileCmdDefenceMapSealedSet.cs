/*
 * Profile command that carries one sealed map. Cloning copies that map through its own Clone,
 * which rebuilds the same runtime type, and keeps a null map as null.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile
{
    [Serializable]
    public class ZProfileCmdDefenceMapSealedSet : ZProfileCmd
    {
        public ZDefenceMapSealedSettings map;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var to = toObject as ZProfileCmdDefenceMapSealedSet;
            if(to != null)
            {
                to.map = this.map != null ? this.map.Clone() as ZDefenceMapSealedSettings : null;
            }
        }
    }
}
