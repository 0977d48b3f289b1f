/*
 * Sets up a wall decoration view by naming its GameObject after its room position and showing the
 * content object that matches the wall type in the settings.
 */
using UnityEngine;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationWallViewController : ZDecorationBaseViewController<ZDecorationWallSettings>
    {
        #region Fields
        
        /// <summary>
        /// The four wall visuals must all be assigned in the inspector, because DoInit calls
        /// SetActive on each one.
        /// </summary>
        [SerializeField]
        private GameObject _wallSkullContent;
        [SerializeField]
        private GameObject _wallChainContent;
        [SerializeField]
        private GameObject _wallDestroyedSkullContent;
        [SerializeField]
        private GameObject _wallDestroyedChainContent;
        
        #endregion

        #region Protected API

        protected override void DoInit(ZDecorationWallSettings settings)
        {
            gameObject.name = string.Format("wall_{0}", settings.positionInRoom);
            
            // Each line compares against a different variant, so at most one content object stays
            // active. A wall type outside these four hides all of them.
            _wallSkullContent.SetActive(settings.wallType == ZDecorationWallSettings.WallType.Skull);
            _wallChainContent.SetActive(settings.wallType == ZDecorationWallSettings.WallType.Chain);
            _wallDestroyedSkullContent.SetActive(settings.wallType == ZDecorationWallSettings.WallType.DestroyedSkull);
            _wallDestroyedChainContent.SetActive(settings.wallType == ZDecorationWallSettings.WallType.DestroyedChain);
        }

        #endregion
    }
}
