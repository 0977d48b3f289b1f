/*
 * Hero job that turns the hero by setting the animator's "direction" integer to the message's
 * target direction, waiting one frame and then fetching. Normal and forced completion both set the
 * same value again, so the animator ends on the target direction in every path.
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
    public class ZJobHeroRotate : ZJobSimple<ZAnsSimple>
    {
        #region Fields

        private ZHeroViewController            _heroViewController;
        private ZGpEventHeroRotated            _message;

        #endregion

        #region Constructors

        public ZJobHeroRotate(ZHeroViewController heroViewController, ZGpEventHeroRotated message)
        {
            _heroViewController = heroViewController;
            _message = message;
        }

        #endregion

        #region Override methods

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        /// <summary>
        /// Stops the coroutine, which may not have run yet, and applies the target direction
        /// directly.
        /// </summary>
        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            StopAllCoroutines();

            _heroViewController.animator.SetInteger("direction", (int)_message.to);
        }

        protected override void DoFetch(ZAnsSimple ans)
        {
            _heroViewController.animator.SetInteger("direction", (int)_message.to);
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
            _heroViewController.animator.SetInteger("direction", (int)_message.to);

            // Waits one frame before the job reports completion.
            yield return null;

            Fetch(new ZAnsSimple(true));
        }

        #endregion
    }
}
