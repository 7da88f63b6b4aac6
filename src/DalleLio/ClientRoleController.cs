/*
 * Gives a client-side role its fight, movement, view and state-machine components as soon as the
 * role controller is created.
 */
using UnityEngine;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class ClientRoleController : RoleController
    {
        protected override void OnCreate()
        {
            Context.AddComponent<RoleFight>();
            Context.AddComponent<RoleMove>();
            Context.AddComponent<RoleView>();
            Context.AddComponent<RoleStateMachine>();
        }
    }
}
