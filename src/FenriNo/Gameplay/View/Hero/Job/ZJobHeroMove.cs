/*
 * Hero job that plays one move step. The constructor resolves world start and end points from the
 * room view named by the message's room index. The coroutine fires the animator's move trigger,
 * plays the move sound and starts the hero's move action with an offset and both points. It then
 * sets the animator direction, waits for the action and fetches. Normal and forced completion both
 * snap the hero to the end point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.Common.Managers;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Core;
using JalriNor;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;

namespace FenriNo.Gameplay.View.Hero.Job
{
    public class ZJobHeroMove : ZJobSimple<ZAnsSimple>
    {
        #region Fields

        private ZHeroViewController     _heroViewController;
        private ZGpEventHeroMoved       _message;
        private Vector3                 _fromPosition;
        private Vector3                 _toPosition;
        /// <summary>
        /// Holds the move action only while it plays; it is cleared after the wait completes or
        /// when a forced fetch ends it.
        /// </summary>
        private ZAction                 _playingAction;

        #endregion

        #region Constructors

        /// <summary>
        /// World positions are computed here, when the job is created, not when it later executes.
        /// </summary>
        public ZJobHeroMove(ZHeroViewController heroViewController, ZGpEventHeroMoved message)
        {
            _heroViewController = heroViewController;
            _message = message;

            ZRoomViewController roomViewController = ZNewGlob<ZDungeonViewFactory>.instance.current.GetRoomView(_message.roomIndex);

            _fromPosition = _heroViewController.GetWorldPositionFromCell(roomViewController, _message.from);
            _toPosition = _heroViewController.GetWorldPositionFromCell(roomViewController, _message.to);
        }

        #endregion

        #region Override methods

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        /// <summary>
        /// Stops the coroutine and ends the action if it has begun, then places the hero at the
        /// target so a forced finish leaves the same end state as a normal one.
        /// </summary>
        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            StopAllCoroutines();

            if (_playingAction != null && _playingAction.isBegun)
            {
                _playingAction.End();
                _playingAction = null;
            }

            _heroViewController.position = _toPosition;
        }

        protected override void DoFetch(ZAnsSimple ans)
        {
            // Snaps to the target even after a normal finish, so the final position does not
            // depend on where the action left the hero.
            _heroViewController.position = _toPosition;
        }

        #endregion

        #region Create methods

        protected override ZAnsSimple CreateForceFetchAns(bool ansCode)
        {
            return new ZAnsSimple(ansCode);
        }

        #endregion

        #region CoRoutines methods

        private IEnumerator CoExecute()
        {
            _heroViewController.animator.SetTrigger("move");

            // The offset is start minus end: a move from (2, 3) to (3, 3) gives (-1, 0), sent to
            // the action as (-1, 0, 0).
            ZVector3 diff = _message.from - _message.to;

            ZNewGlob<ZSfxManager>.instance.Play("hero_moved");

            _playingAction = _heroViewController.aspectAction.PlayAction(_heroViewController.moveAction, new []
            {
                new KeyValuePair<string, object>("offset", new Vector3(diff.x, diff.y, 0)),
                new KeyValuePair<string, object>(ZActionKey.from, _fromPosition),
                new KeyValuePair<string, object>(ZActionKey.to, _toPosition)
            });

            ZDirection rotation = ZVector3.GetDirection(_message.from, _message.to);

            _heroViewController.animator.SetInteger("direction", (int)rotation);

            // The wait runs on jobScript, not on the hero view.
            yield return ZMonoBehaviourExtAction.WaitAction(jobScript, _playingAction);

            _playingAction = null;

            Fetch(new ZAnsSimple(true));
        }

        #endregion
    }
}
