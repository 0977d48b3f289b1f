using FenriNo.AppLogic.Profile.Common;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.Profile.Client
{
    /// <summary>
    /// Answer of a job that publishes a profile command and waits for the system's event: the
    /// event received, and the error of the failure event when it was one.
    /// </summary>
    public class ZAnsProfileEvent : ZAns
    {
        public ZAnsProfileEvent(ZProfileEvent message, string error = null)
        {
            this.message = message;
            this.error = error;
        }

        public ZProfileEvent message { get; private set; }

        public string error { get; private set; }

        /// <summary>
        /// Successful when an event came back and no error was reported with it.
        /// </summary>
        public override bool isSuccessful { get { return message != null && string.IsNullOrEmpty(error); } }
    }
}
