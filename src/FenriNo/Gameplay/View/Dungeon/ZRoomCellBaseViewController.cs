/*
 * Base for room cell views. The generic subclass implements Init by setting the cell position,
 * keeping the settings cast to TSettings for the settings property, and then calling the typed
 * DoInit hook.
 */
using System;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public abstract class ZRoomCellBaseViewController : ZRoomItemViewController<ZRoomCellBaseSettings>
    {
        #region Override init method 

        public abstract override void Init(ZRoomCellBaseSettings settings);

        #endregion
    }

    public abstract class ZRoomCellBaseViewController<TSettings> : ZRoomCellBaseViewController where TSettings : ZRoomCellBaseSettings
    {
        #region Fields

        private TSettings _settings;

        #endregion

        #region Properties

        public TSettings settings
        {
            get { return _settings; }
        }

        #endregion

        #region Override methods

        public override void Init(ZRoomCellBaseSettings settings)
        {
            // Any exception raised here is caught and dropped, including a settings type that is
            // not TSettings. Because position is set first, a failed cast keeps the new position
            // but leaves the old settings and skips DoInit.
            try
            {
                position = settings.positionInRoom;
                _settings = (TSettings) settings;

                DoInit((TSettings)settings);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Methods

        protected virtual void DoInit(TSettings settings)
        {
        }

        #endregion
    }
}
