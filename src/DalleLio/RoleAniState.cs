/*
 * Exposes a layer's current AnimatorStateInfo through IAniState; RoleSceneView overwrites Info on
 * every query.
 */
using UnityEngine;
using IxneNo.Core;

namespace DalleLio
{
    public class RoleAniState : IAniState
    {
        public AnimatorStateInfo Info;

        public float NormalizedTime
        {
            get { return Info.normalizedTime; }
        }

        public bool IsName(string name)
        {
            return Info.IsName(name);
        }
    }
}
