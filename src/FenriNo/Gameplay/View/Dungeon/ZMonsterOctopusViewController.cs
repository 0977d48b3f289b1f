/*
 * Octopus monster view. It names its GameObject after its room position and replaces the base
 * attack with one that gives the attack action the world start and end points. It also passes a
 * diagonal angle that depends on which quadrant the target lies in relative to the octopus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.Common.Managers;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Dungeon;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZMonsterOctopusViewController : ZMonsterBaseViewController<ZMonsterOctopusSettings>
    {
        protected override void DoInit(ZMonsterOctopusSettings settings)
        {
            gameObject.name = string.Format("octopus_{0}", settings.positionInRoom);
        }
        
        protected override IEnumerator CoAttack(ZGpEventRoomObjectDamageGot message)
        {
            // Both cells are converted through this monster's own room view, not through the
            // factory lookup that MoveTo uses.
            var to = _roomViewController.GetWorldPosition(message.targetPosition);
            var from = _roomViewController.GetWorldPosition(message.attackerPosition);

            ZNewGlob<ZSfxManager>.instance.Play("hero_damaged");
            _playedAction = _aspectAction.PlayAction(_attackAction, new[]
            {
                new KeyValuePair<string, object>(ZActionKey.to, to),
                new KeyValuePair<string, object>(ZActionKey.from, from),
                new KeyValuePair<string, object>(ZActionKey.conditionParam, GetAttackAngle(from, to))
            });
            yield return this.WaitAction(_playedAction);
        }

        /// <summary>
        /// The int value of the chosen member is handed to the attack action as its condition
        /// parameter.
        /// </summary>
        private enum OctopusAttackAngles
        {
            TopRight = 45,
            BottomRight = 135,
            BottomLeft = 225,
            TopLeft = 315
        }
        
        /// <summary>
        /// The angle is picked from the signs of the x and y differences. For example, from (2,3)
        /// to (1,1) has both from coordinates greater, which gives BottomLeft and 225. When x or y
        /// are equal, no branch matches and the TopLeft default of 315 is returned.
        /// </summary>
        private int GetAttackAngle(Vector3 from, Vector3 to)
        {
            var attackAngle = OctopusAttackAngles.TopLeft;
            if (from.x > to.x && from.y > to.y)
            {
                attackAngle = OctopusAttackAngles.BottomLeft;
            }
            else if (from.x < to.x && from.y < to.y)
            {
                attackAngle = OctopusAttackAngles.TopRight;
            }
            else if (from.x > to.x && from.y < to.y)
            {
                attackAngle = OctopusAttackAngles.TopLeft;
            }
            else if (from.x < to.x && from.y > to.y)
            {
                attackAngle = OctopusAttackAngles.BottomRight;
            }

            return (int) attackAngle;
        }
    }
}
