/*
 * Floor cell view that shows either a general floor or a grill floor. For General it enables the
 * general object, hides the grill, and picks a random sprite from the editor list. If _needRotate
 * is set, it also turns that sprite by a random multiple of 90 degrees about z. Any other floor
 * type shows only the grill, and both paths name the object "cell_empty_" plus the position.
 */
using System.Collections.Generic;
using UnityEngine;
using FenriNo.Settings.Dungeon;
using JalriNor.Model;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZRoomCellFloorViewController : ZRoomCellBaseViewController<ZRoomCellFloorSettings>
    {
        #region Editor fields

        [SerializeField] private SpriteRenderer _generalFloorSpriteRenderer;
        [SerializeField] private GameObject _generalFloorGameObject;
        [SerializeField] private GameObject _grillFloorGameObject;
        [SerializeField] private bool _needRotate;
        [SerializeField] private List<Sprite> _sprites;

        #endregion

        #region Methods

        protected override void DoInit(ZRoomCellFloorSettings settings)
        {
            if (settings.floorType == ZFloorType.General)
            {
                _generalFloorGameObject.SetActive(true);
                _grillFloorGameObject.SetActive(false);

                int spriteIndex = ZRandomUtility.Range(0, _sprites.Count);
                Sprite sprite = _sprites[spriteIndex];

                _generalFloorSpriteRenderer.sprite = sprite;

                if (_needRotate)
                {
                    int rotate = ZRandomUtility.Range(0, 5);
                    // Rotation is in 90-degree steps about z: a rotate of 2 gives 180 degrees, and
                    // 4 gives 360, which looks the same as 0.
                    _generalFloorSpriteRenderer.transform.rotation = Quaternion.Euler(0f, 0f, 90f * rotate);
                }
            }
            else
            {
                _generalFloorGameObject.SetActive(false);
                _grillFloorGameObject.SetActive(true);
            }

            name = string.Format("cell_empty_{0}", settings.positionInRoom); 
        }

        #endregion
    }
}
