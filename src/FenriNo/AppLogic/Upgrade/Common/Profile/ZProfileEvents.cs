/*
 * Serializable profile events reporting upgrade outcomes: start succeeded or failed, progress
 * updated, completed, and completion failed. Each type overrides DoCloneMembers, which casts the
 * target with as and does nothing unless the target is the same type. String fields are copied
 * with null or empty turned into string.Empty. Times, counts, grades and the group enum are
 * assigned directly.
 */
using System;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Upgrade.Common.Settings;


namespace FenriNo.AppLogic.Upgrade.Common.Profile {
    /// <summary>
    /// Success event for a start, holding the upgrade's finish price, timing, grade and target
    /// object key alongside its id and group.
    /// </summary>
    [Serializable]
    public class ZProfileEventUpgradeStarted : ZProfileEvent {
        public ZUpgradeGroup group;
        public string upgradeId;
        public DateTime startTime;
        public TimeSpan duration;
        public int gemsToComplete;
        public int grade;
        public string upgradableObjectKey;


        protected override void DoCloneMembers(ZProfileEvent toObject) {
            ZProfileEventUpgradeStarted castedToObject = toObject as ZProfileEventUpgradeStarted;
            if (castedToObject != null) {
                castedToObject.group = this.group;
                castedToObject.upgradeId = (string.IsNullOrEmpty(this.upgradeId)) ? string.Empty : string.Copy(this.upgradeId);
                castedToObject.startTime = this.startTime;
                castedToObject.duration = this.duration;
                castedToObject.gemsToComplete = this.gemsToComplete;
                castedToObject.grade = this.grade;
                castedToObject.upgradableObjectKey = (string.IsNullOrEmpty(this.upgradableObjectKey)) ? string.Empty : string.Copy(this.upgradableObjectKey);
            }
        }
    }


    [Serializable]
    public class ZProfileEventUpgradeStartFailed : ZProfileEvent {
        /// <summary>
        /// Ready-made texts for the reason field below; reason is a free string, so other texts are
        /// accepted too.
        /// </summary>
        public static string failReasonChips = "Failed beacause you don't have enought chips.";
        public static string failReasonGold = "Failed beacause you don't have enought gold.";
        public static string failReasonUpgradeNotFound = "Failed beacause upgrade wasn't found.";

        public string upgradeId;
        public string reason;


        protected override void DoCloneMembers(ZProfileEvent toObject) {
            ZProfileEventUpgradeStartFailed castedToObject = toObject as ZProfileEventUpgradeStartFailed;
            if (castedToObject != null) {
                castedToObject.upgradeId = (string.IsNullOrEmpty(this.upgradeId)) ? string.Empty : string.Copy(this.upgradeId);
                castedToObject.reason = (string.IsNullOrEmpty(this.reason)) ? string.Empty : string.Copy(this.reason);
            }
        }
    }


    /// <summary>
    /// Progress snapshot for a running upgrade. leftTime and gemsToComplete are stored values, not
    /// derived here from startTime and duration, so whoever fills the event must keep them in step.
    /// </summary>
    [Serializable]
    public class ZProfileEventUpgradeUpdated : ZProfileEvent {
        public string upgradeId;
        public DateTime startTime;
        public TimeSpan duration; 
        public TimeSpan leftTime;
        public int gemsToComplete;


        protected override void DoCloneMembers(ZProfileEvent toObject) {
            ZProfileEventUpgradeUpdated castedToObject = toObject as ZProfileEventUpgradeUpdated;
            if (castedToObject != null) {
                castedToObject.upgradeId = (string.IsNullOrEmpty(this.upgradeId)) ? string.Empty : string.Copy(this.upgradeId);
                castedToObject.startTime = this.startTime;
                castedToObject.duration = this.duration;
                castedToObject.leftTime = this.leftTime;
                castedToObject.gemsToComplete = this.gemsToComplete;
            }
        }
    }


    /// <summary>
    /// Completion event repeating grade, object key and group, so a receiver can apply the result
    /// from the event alone.
    /// </summary>
    [Serializable]
    public class ZProfileEventUpgradeCompleted : ZProfileEvent {
        public int grade;
        public string upgradeId;
        public string upgradableObjectKey;
        public ZUpgradeGroup group;


        protected override void DoCloneMembers(ZProfileEvent toObject) {
            ZProfileEventUpgradeCompleted castedToObject = toObject as ZProfileEventUpgradeCompleted;
            if (castedToObject != null) {
                castedToObject.grade = this.grade;
                castedToObject.upgradeId = (string.IsNullOrEmpty(this.upgradeId)) ? string.Empty : string.Copy(this.upgradeId);
                castedToObject.upgradableObjectKey = (string.IsNullOrEmpty(this.upgradableObjectKey)) ? string.Empty : string.Copy(this.upgradableObjectKey);
                castedToObject.group = this.group;
            }
        }
    }


    /// <summary>
    /// Failure event for completion; error is a free string, with no predefined texts like those on
    /// the start failure event.
    /// </summary>
    [Serializable]
    public class ZProfileEventUpgradeCompleteFailed : ZProfileEvent {
        public string upgradeId;
        public string error;


        protected override void DoCloneMembers(ZProfileEvent toObject) {
            ZProfileEventUpgradeCompleteFailed castedToObject = toObject as ZProfileEventUpgradeCompleteFailed;
            if (castedToObject != null) {
                castedToObject.upgradeId = (string.IsNullOrEmpty(this.upgradeId)) ? string.Empty : string.Copy(this.upgradeId);
                castedToObject.error = (string.IsNullOrEmpty(this.error)) ? string.Empty : string.Copy(this.error);
            }
        }
    }
}
