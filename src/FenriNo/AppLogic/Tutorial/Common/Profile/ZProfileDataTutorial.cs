using System;
using Newtonsoft.Json;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Tutorial.Common.Profile {
	[Serializable]
	public class ZProfileDataTutorial : System.ICloneable {
		public enum Status {
			InProgress,
			Cancelled,
			Completed,
			// Names the tutorial system uses for the same states.
			new_player = InProgress,
			canceled = Cancelled,
			completed = Completed,
			// Names the tutorial manager, its condition and its tracker use.
			notStarted = InProgress,
			NOT_STARTED = InProgress,
			complete = Completed,
		};
			
		/// <summary>
		/// Defaults to InProgress, the first enum member, when not set.
		/// </summary>
		public Status status;
        public string currentStep;
		
		public object Clone()
		{
			return new ZProfileDataTutorial() {
				status = this.status,
				currentStep = string.IsNullOrEmpty(this.currentStep) ? string.Empty : string.Copy(this.currentStep)
            };
		}
    }
}
