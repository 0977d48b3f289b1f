/*
 * Holds the answer to an upgrade request: the upgrade id plus either its duration and the gem
 * price to finish it at once, or an error text.
 */
using JalriNor;
using System;

namespace FenriNo.AppLogic.Upgrade.Client {
	public class ZAnsUpgrade : ZAns {

		#region Fields

		public string upgradeId {
			get;
			private set;
		}

		public TimeSpan duration {
			get;
			private set;
		}

		public int gemsToComplete {
			get;
			private set;
		}

		public string error {
			get;
			private set;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Success means only that the error is null or empty, so the second constructor with an
		/// empty error also counts as success.
		/// </summary>
		public override bool isSuccessful {
			get {
				return string.IsNullOrEmpty(this.error);
			}
		}

		#endregion

		#region Methods

		public ZAnsUpgrade(string upgradeId, TimeSpan duration, int gemsToComplete) {
			this.upgradeId = upgradeId;
			this.duration = duration;
			this.gemsToComplete = gemsToComplete;
			error = string.Empty;
		}

		public ZAnsUpgrade(string upgradeId, string error) {
			this.upgradeId = upgradeId;
			this.error = error;
		}

		#endregion

    }
}
