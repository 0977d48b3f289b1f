/*
 * Ends a chosen action on the ZAspectAction of each target GameObject, then ends itself in the
 * same call.
 */
using System.Linq;
using UnityEngine;
using JalriNor.Logic.Actions;
using JalriNor.Unity3d;

namespace FenriNo.Common.ActionsCustom
{
    public class ZActionStopAction : ZAction
    {
        [SerializeField]
        private ZActionParamGameObject _target;

        [SerializeField]
        [ZAttForceMultiple(false)]
        private ZActionParamGameObject _action;

        protected override void DoBegin()
        {
            GameObject[] targets = _target.GetMultiple(this);
            // Null entries are dropped from the targets, and the rest are still processed.
            if (targets.Any(x => x == null))
            {
                targets = targets.Where(x => x != null).ToArray();
            }

            foreach (GameObject t in targets)
            {
                ZAspectAction aspectAction = t.GetComponent<ZAspectAction>();
                EndActionOnAspect(aspectAction, _action);
            }

            End();
        }

        /// <summary>
        /// In FromPath mode the path is resolved on each target's own aspect, so every target ends
        /// its own action with that path. In the other mode, the same GameObject's ZAction is ended
        /// once per target through TryEnd.
        /// </summary>
        private void EndActionOnAspect(ZAspectAction aspectAction, ZActionParamGameObject paramAction)
        {
            if (paramAction.paramMode == ZActionParam.Mode.FromPath)
            {
                string path = paramAction.GetPath();
                ZAction action = aspectAction.GetAction(path);
                if (action != null)
                {
                    action.TryEnd();
                }
            }
            else
            {
                ZAction go = paramAction.GetValue(this).GetComponentWithAssert<ZAction>();
                if (go != null)
                {
                    go.TryEnd();
                }
            }
        }
    }
}
