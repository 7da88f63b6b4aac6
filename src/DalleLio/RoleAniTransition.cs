/*
 * Exposes an in-progress layer transition through IAniTransition; Next holds the destination
 * state's info, and RoleSceneView refreshes both fields on each query.
 */
using UnityEngine;
using IxneNo.Core;

namespace DalleLio
{
    public class RoleAniTransition : IAniTransition
    {
        public AnimatorStateInfo Next;
        public AnimatorTransitionInfo Info;

        public bool IsNextStateName(string name)
        {
            return Next.IsName(name);
        }

        public float NextNormalizedTime
        {
            get { return Next.normalizedTime; }
        }
    }
}
