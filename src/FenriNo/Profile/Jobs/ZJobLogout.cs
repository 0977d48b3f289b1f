using FenriNo.Common.Handlers;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.Profile.Jobs
{
	/// <summary>
	/// Ends the logged-in profile's session, the counterpart of the login's setup: the profile
	/// systems end and let go of the buses, and their data provider is cleaned up, so that the
	/// next login sets up a fresh session. With no session set up there is nothing to end.
	/// Managers that mirror the profile clear themselves on the "logout" event sent before this.
	/// </summary>
	public class ZJobLogout : ZJobSimple<ZAnsSimple>
	{
		protected override void DoExecute()
		{
			ZProfileHandler handler = ZNewGlob<ZProfileHandler>.instance;
			if (handler.holder != null)
			{
				handler.Cleanup();
			}

			Fetch(new ZAnsSimple(true));
		}
	}
}
