// Stand-in for the skeletal-animation plug-in's skeleton (Spine.Skeleton). It holds no bones, slots or
// images: it keeps the name of the skin the game chose, so a host can read which one is shown.
namespace Spine
{
	public class Skeleton
	{
		public string skinName { get; private set; }

		public void SetSkin(string skinName)
		{
			this.skinName = skinName;
		}

		public void SetToSetupPose()
		{
			// There are no bones or slots, so no pose to put back.
		}
	}
}
