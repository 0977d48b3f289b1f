/*
 * Two-level base for decoration views. The non-generic class keeps DoInit abstract for
 * ZDecorationBaseSettings. The generic subclass casts the settings to TDecorationSettings and
 * forwards them to a typed DoInit, which does nothing unless a concrete decoration overrides it.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public abstract class ZDecorationBaseViewController : ZRoomObjectBaseViewController<ZDecorationBaseSettings>
    {
        #region Override methods

        protected override abstract void DoInit(ZDecorationBaseSettings settings);

        #endregion
    }

    public abstract class ZDecorationBaseViewController<TDecorationSettings> : ZDecorationBaseViewController where TDecorationSettings : ZDecorationBaseSettings
    {
        #region Override init method

        protected override void DoInit(ZDecorationBaseSettings settings)
        {
            // If the settings' runtime type is not TDecorationSettings, this cast throws
            // InvalidCastException before the typed hook runs.
            DoInit((TDecorationSettings) settings);
        }

        #endregion

        #region Methods

        protected virtual void DoInit(TDecorationSettings settings)
        {
        }

        #endregion
    }
}
