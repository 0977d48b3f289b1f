/*
 * Fountain decoration view that renames its game object to "fountain_" plus its room position. It
 * then shows only the child content that matches the settings' fountain type: small, lion or fire.
 */
using UnityEngine;
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationFountainViewController : ZDecorationBaseViewController<ZDecorationFountainSettings>
    {
        #region Editor fields

        [SerializeField] private GameObject _fountainSmallContent;
        [SerializeField] private GameObject _fountainLionContent;
        [SerializeField] private GameObject _fountainFireContent;

        #endregion

        #region Override methods

        protected override void DoInit(ZDecorationFountainSettings settings)
        {
            name = string.Format("fountain_{0}", settings.positionInRoom);

            // Each child is toggled by its own comparison, so at most one stays active; a type
            // matching none of the three hides all of them.
            _fountainSmallContent.SetActive(settings.fountainType == ZFountainType.Small);
            _fountainLionContent.SetActive(settings.fountainType == ZFountainType.Lion);
            _fountainFireContent.SetActive(settings.fountainType == ZFountainType.Fire);
        }

        #endregion
    }
}
