/*
 * Holds only while the profile's tutorial status is notStarted.
 */
using FenriNo.Menu.Strategy;
using FenriNo.Profile;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client
{
	public class ZTutorialCondition : ZCondition
	{
		public override bool Check()
		{
			return ZNewGlob<ZProfileManager>.instance.profile.tutorial.status == Common.Profile.ZProfileDataTutorial.Status.notStarted;
		}
	}
}
