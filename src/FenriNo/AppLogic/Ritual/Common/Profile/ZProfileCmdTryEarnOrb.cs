/*
 * Command carrying an integer value, a source string and a string-to-string context map.
 * DoCloneMembers builds a deep copy for a target of the same type and normalises missing data
 * along the way: null strings become empty, and context entries with empty keys are dropped.
 */
using System;
using System.Collections.Generic;

using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileCmdTryEarnOrb : ZProfileCmd
    {
        public int value;

        public string source;

        public Dictionary<string, string> context;

        public ZProfileCmdTryEarnOrb()
        {
            // The constructor creates an empty context, so a freshly built command can be filled
            // without a null check.
            this.context = new Dictionary<string, string>();
        }

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdTryEarnOrb subObject = toObject as ZProfileCmdTryEarnOrb;
            if (subObject != null)
            {
                subObject.value = this.value;
                // A null source is not carried over as null; the clone receives string.Empty in
                // its place.
                subObject.source = this.source != null ? string.Copy(this.source) : string.Empty;
                // The clone gets its own dictionary, so later edits to either command's context do
                // not reach the other, and a null context stays null.
                subObject.context = this.context != null ? new Dictionary<string, string>() : null;
                if (this.context != null)
                {
                    foreach (KeyValuePair<string, string> iter in this.context)
                    {
                        // Entries whose key is empty are skipped and null values become empty
                        // strings. For example, a context of {"": "x", "a": null} clones to {"a":
                        // ""}.
                        if (string.IsNullOrEmpty(iter.Key) == false)
                        {
                            subObject.context[string.Copy(iter.Key)] = iter.Value != null ? string.Copy(iter.Value) : string.Empty;
                        }
                    }
                }
            }
        }
    }
}
