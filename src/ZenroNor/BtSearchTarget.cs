/*
 * Picks an attack target for the node's role and stores it in the role's LockedTarget. OnUpdate
 * prefers the role's living PK target. Otherwise it hands itself to the configured EntitySelector
 * as searcher and runs it over the scene's roles; as the ISearcher it supplies CheckValid,
 * GetSearchOption and GetSearchParameter. The node succeeds when a target is locked. It fails
 * otherwise, including when the role is missing or dead or no selector was configured.
 */
using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public class BtSearchTarget : BtRoleAction, ISearcher<RoleContext>
    {
        protected EntitySelector mSearchAgent;

        protected override void OnCreate()
        {
            // Read once at creation from the node's configuration; a null selector makes every
            // update fail.
            mSearchAgent = GetDBObjectRuntimeVariable<EntitySelector>("SearchAgent");
        }

        protected override void OnUpdate(float deltaTime)
        {
            var role = Role;
            if (role != null && mSearchAgent != null && role.ValidAndAlive)
            {
                // A living PK target wins outright, and the selector is not consulted.
                var orgTarget = role.PkTarget.Reference;
                if (orgTarget != null && orgTarget.Alive)
                {
                    role.LockedTarget.Reset(orgTarget);
                    Status = eBtNodeStatus.Successed;
                    return;
                }
                else
                {
                    // 按条件搜索攻击目标
                    mSearchAgent.Searcher = this;

                    var roles = role.GetSceneRoles();
                    mSearchAgent.Search(roles);

                    RoleContext target = mSearchAgent.Result;

                    if (target != null && target.ValidAndAlive)
                    {
                        role.LockedTarget.Reset(target);
                        Status = eBtNodeStatus.Successed;
                        return;
                    }
                }
            }
            Status = eBtNodeStatus.Failed;
        }
        
        public float GetSearchOption(ISearchOption option, RoleContext item)
        {
            if(option is SearchNearest)
            {
                SearchNearest op = option as SearchNearest;
                // Score falls linearly with distance: with LimitValue 20 and Weight 2, a candidate
                // 5 away scores 2 * (1 - 0.25) = 1.5, and one beyond 20 scores 0. Other option
                // types always score 0.
                float distance = Vector3.Distance(item.Position, Role.Position);
                if (distance > op.LimitValue)
                {
                    return 0;
                }

                float value = distance / op.LimitValue;
                value = 1 - value;
                return op.Weight * value;
            }

            return 0;
        }

        public bool CheckValid(RoleContext item)
        {
            if (item != null)
            {
                return item.ValidAndAlive;
            }

            return false;
        }

        public ConditionParameter GetSearchParameter(int id, RoleContext target)
        {
            if (Context == null)
            {
                return null;
            }

            var parameter = Context.GetParameter(id);
            if (parameter != null)
            {
                eParameters pid = (eParameters)id;

                // True when the target is under 30 units from the role.
                if(pid == eParameters.AI_InSearchRange)
                {
                    parameter.SetValue(Vector3.Distance(target.Position, Role.Position) < 30);
                }
                else if (pid == eParameters.AI_RelationLimit)
                {
                    if (target != null)
                    {
                        // Builds bit flags from the camps. A role with no camp gives 1. A target
                        // in the role's own camp gives 4, or 5 when it is the role itself. Any
                        // other camp gives 2.
                        int limit = 0;
                        eCamp camp = Role.Camp;

                        if (camp == eCamp.None)
                        { limit |= 0b001; }
                        else
                        {
                            if (target.Camp == camp)
                            {
                                limit |= 0b100;
                                if (target == Role)
                                { limit |= 0b001; }
                            }
                            else
                            { limit |= 0b010; }
                        }

                        parameter.SetValue(limit);
                    }
                    else
                    {
                        // A null target yields a null parameter, as does any id other than the two
                        // handled, or a context without that parameter.
                        parameter = null;
                    }
                }
                else
                {
                    parameter = null;
                }
            }

            return parameter;
        }
    }
}
