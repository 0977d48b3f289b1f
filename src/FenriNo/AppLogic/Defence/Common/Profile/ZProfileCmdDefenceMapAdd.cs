/*
 * Profile command that carries a list of maps to add, a source string and a string-to-string
 * context. The constructor starts both collections empty. Cloning builds a deep copy: each map is
 * cloned through its own Clone, null entries stay null, and strings are copied instead of shared.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile
{
    [Serializable]
    public class ZProfileCmdDefenceMapAdd : ZProfileCmd
    {
        public List<ZDefenceMapBaseSettings> maps;
        public string source;
        public Dictionary<string, string> context;
        
        public ZProfileCmdDefenceMapAdd()
        {
            maps = new List<ZDefenceMapBaseSettings>();
            context = new Dictionary<string, string>();
        }

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var to = toObject as ZProfileCmdDefenceMapAdd;
            if(to != null)
            {
                // New collections are created first, so the copies below never alias the source's
                // list or dictionary; a null collection stays null, and a null source becomes an
                // empty string.
                to.maps = this.maps != null ? new List<ZDefenceMapBaseSettings>() : null;
                to.source = string.IsNullOrEmpty(source) ? string.Empty : string.Copy(source);
                to.context = this.context != null ? new Dictionary<string, string>() : null;

                if(maps != null)
                {
                    foreach(var item in maps)
                    {
                        to.maps.Add(item != null ? item.Clone() as ZDefenceMapBaseSettings : null);
                    }
                }

                if(context != null)
                {
                    foreach(var item in context)
                    {
                        // Entries with an empty key are dropped and null values become empty
                        // strings, so the copied context can hold fewer entries than the source.
                        if(!string.IsNullOrEmpty(item.Key))
                        {
                            to.context[string.Copy(item.Key)] = string.IsNullOrEmpty(item.Value) ? string.Empty : string.Copy(item.Value);
                        }
                    }
                }
            }
        }
    }
}
