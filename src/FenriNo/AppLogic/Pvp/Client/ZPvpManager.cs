/*
 * Global holder for the current player's PvP profile data. It takes the data from ZProfileManager
 * at profile login and clears it at logout. While a profile is logged in, it replaces the data
 * with each data-changed event from the appLogic bus.
 */
using FenriNo.AppLogic.Pvp.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.Skeleton.Events;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Pvp.Client
{
	public class ZPvpManager : ZNewGlob<ZPvpManager>, ZIEventHandler<ZProfileEventPvpDataChanged>
	{
	  public ZProfileDataPvp profileData { get; private set; }

    protected override void DoLoad()
    {
      this.SubscribeEvent("profile_set", OnProfileLogin);
      this.SubscribeEvent("logout", OnProfileLogout);

      // If the profile is already initialised when this loads, it takes the data now instead of
      // waiting for the next "profile_set" event.
      if (ZProfileManager.instance.isInited)
      {
        OnProfileLogin(null);
      }
    }

    protected override void DoUnload()
    {
      this.TryUnsubscribeEvent("profile_set", OnProfileLogin);
      this.TryUnsubscribeEvent("logout", OnProfileLogout);
    }

    public void Handle(ZProfileEventPvpDataChanged message)
    {
      profileData = message.data;
    }

    private void OnProfileLogin(ZEventContext eventcontext)
    {
      profileData = ZProfileManager.instance.profileData.pvp;

      // The change handler is registered only while a profile is logged in, and logout removes it.
      ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventPvpDataChanged>(this);
    }

    private void OnProfileLogout(ZEventContext eventcontext)
    {
      profileData = null;

      ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventPvpDataChanged>(this);
    }
	}
}
