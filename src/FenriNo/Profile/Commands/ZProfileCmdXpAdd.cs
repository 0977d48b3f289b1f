/*
 * A profile command that adds an xp amount, tagged with a source and string context pairs.
 * DoCloneMembers copies these into a target of the same type and does nothing for any other type.
 */
using System;
using System.Collections.Generic;

using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.Profile.Commands
{
    [System.Serializable()]
    public class ZProfileCmdXpAdd : ZProfileCmd
    {
        public int value;
        public string source;
        public Dictionary<string, string> context;

        public ZProfileCmdXpAdd()
        {
            this.context = new Dictionary<string, string>();
        }

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var typedObject = toObject as ZProfileCmdXpAdd;
            if (typedObject != null) {
                typedObject.value = this.value;
                // A null or empty source becomes an empty string in the copy.
                typedObject.source = string.IsNullOrEmpty(this.source) ? string.Empty : string.Copy(this.source);
                // The copy gets its own dictionary, or stays null when this context is null.
                typedObject.context = (this.context == null) ? null : (new System.Collections.Generic.Dictionary<string, string>());
                if (this.context != null) {
                    foreach (var contextItem in this.context) {
                        // Empty keys are dropped and null values become empty strings, so {"a":
                        // null, "": "x"} is copied as {"a": ""}.
                        if (!string.IsNullOrEmpty(contextItem.Key)) {
                            typedObject.context[string.Copy(contextItem.Key)] = string.IsNullOrEmpty(contextItem.Value) ? string.Empty : string.Copy(contextItem.Value);
                        }
                    }
                }
            }
        }
    }// ZProfileCmdXpAdd
}// namespace FenriNo.Profile.Commands
