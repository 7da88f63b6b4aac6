/*
 * A runtime skill owned by a role: it holds configuration read at creation, its triggers, a
 * running SkillAction and the colliders it has started. Callers give it an owner, a level and an
 * action template, and must call Update each frame. Update advances CurTime, which drives cooldown
 * checks; it also finishes the action and updates colliders, passing hits to the owner on
 * alternate updates. Events go through SendTriggerEvent to the triggers, each of which was created
 * with this skill as its source. CalcDamage turns a hit into damage from the attacker's soul
 * roots.
 */
using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public class Skill : DBObjectRuntime, ITriggerSource
    {
        public int              UseCounter { get; private set; }

        public float            UseRange {get; private set; }
        public float            CoolDownTime { get; private set; }
        public eSkillUsage      Usage {get; private set; }
        public eLockMode        LockMode { get; private set; }

        public RoleContext      Owner {get; private set; }
        public SkillAction      Action { get; private set; }
        public SkillLevel       Level { get; private set; }

        public readonly CtxReference<RoleContext>   Target = new CtxReference<RoleContext>(null);

        public double           StartCoolDownTime { get; private set; }
        public double           CurTime { get; private set; }

        FastArray<SkillTrigger>     mTriggers = new FastArray<SkillTrigger>(1);
        FastArray<SkillCollider>    mColliders = new FastArray<SkillCollider>(1);
        BitMask                     mRelationLimit = new BitMask(0);

        private DBObject mAction;

        protected override void SuperCreate()
        {
            base.SuperCreate();

            // Starts at a value drawn from GRandom.Range(0, 2); StartCoolDown increments it.
            UseCounter = GRandom.Range(0, 2);
            Usage = GetVariable("Usage", eSkillUsage.SuddenRelease);
            UseRange = GetVariable("UseRange", 0f);
            CoolDownTime = GetVariable("CoolDownTime", 0f);
            LockMode = GetVariable("LockMode", eLockMode.None);

            // Defaults to 2, the Enemy bit (1 << eRelationLimit.Enemy), so other camps are allowed.
            mRelationLimit.Reset(GetVariable<int>("RelationLimit", 2));

            // The loop below fills the triggers once, each with this skill as its source.
            mTriggers.Clear();

            var triggers = GetVariable<FastArray<DBObject>>("Triggers");
            if(triggers != null)
            {
                var arr = mTriggers;
                for(int i = 0, count = triggers.Count; i < count; ++i)
                {
                    var instance = triggers[i].PopRuntime<SkillTrigger>();
                    instance.SetSource(this);

                    arr.Add(instance);
                }
            }
        }

        protected override void OnRecycle()
        {
            FinishAction();
            RemoveColliders();
        }

        public double GetAttribute(int id, double defaultValue = 0)
        {
            // Without a level, every attribute lookup returns the caller's default.
            return Level == null ? defaultValue : Level.GetAttribute(id, defaultValue);
        }

        public void SetOwner(RoleContext owner) 
        {
            Owner = owner;
            // Places the cooldown start one full cooldown in the past, so the skill is usable once
            // CurTime is above zero. It uses CoolDownTime as set at this moment, so a later
            // SetLevel does not move it.
            StartCoolDownTime = -CoolDownTime;
        }

        public void SetTarget(RoleContext target)
        {
            Target.Reset(target);
        }

        public void SetLevel(SkillLevel level)
        {
            Level = level;
            if(level != null && level.Cfg != null)
            {
                CoolDownTime = (float)level.Cfg.SkillCD;
            }
        }

        public void SetAction(DBObject action)
        {
            mAction = action;
        }

        public void ResetCoolDownTime()
        {
            // Measures readiness from CurTime 0, so the skill is ready once CurTime exceeds the
            // scaled cooldown.
            StartCoolDownTime = 0;
        }

        public virtual bool CheckCoolDown()
        {
            float coolTime = CoolDownTime;
            if(Owner != null)
            {
                // Attack speed shortens the cooldown: 5 seconds with AtkSpeed 0.2 becomes 4, and
                // the skill is ready when more than 4 seconds have passed since StartCoolDownTime.
                coolTime *= (float)(1 - Owner.Attr.AtkSpeed);
            }

            return CurTime - StartCoolDownTime > coolTime;
        }

        /// <summary>
        /// Relation bits: Self allows the owner, Teammate the same camp, Enemy other camps; a
        /// target that passes none is still allowed when it is the owner's PK target.
        /// </summary>
        public bool CheckRelation(RoleContext target)
        {
            if (target == null)
                return false;

            if (mRelationLimit.ContainsValue((int)eRelationLimit.Self))
            {
                if (target == Owner)
                    return true;
            }

            if(mRelationLimit.ContainsValue((int)eRelationLimit.Teammate))
            {
                // The Teammate and Enemy checks read Owner.Camp, so Owner must be set when those
                // bits are present.
                if (target.Camp == Owner.Camp)
                    return true;
            }

            if(mRelationLimit.ContainsValue((int)eRelationLimit.Enemy))
            {
                if (target.Camp != Owner.Camp)
                    return true;
            }

            return Owner.PkTarget.Reference == target;
        }

        public bool CheckUseRange(Vector3 position)
        {
            // Requires a distance strictly less than UseRange, and reads Owner, which must be set.
            return Vector3.Distance(position, Owner.Position) < UseRange;
        }

        public void RemoveColliders()
        {
            RecycleFastDBArray(mColliders);
        }

        public void StartCollider(SkillCollider collider)
        {
            collider.Start();

            mColliders.Add(collider);

            // The collider is tracked before the start event goes to the triggers, and Update
            // advances it from then on.
            SendTriggerEvent(eTriggerEventName.SkillColliderStart, collider);
        }

        public void StartShareCoolDown()
        {
            // Restarts the cooldown without counting a use, unlike StartCoolDown.
            StartCoolDownTime = CurTime;
        }

        public void StartCoolDown()
        {
            ++UseCounter;
            StartCoolDownTime = CurTime;
        }

        public void StartAction()
        {
            if(mAction != null)
            {
                // Each call pops a new action instance from the template given to SetAction and
                // announces it on the owner.
                Action = mAction.PopRuntime<SkillAction>();
                if(Action != null)
                {
                    Action.SetOwner(this);
                    Action.Start();
                    Owner.SendEvent(eEvent.Role_OnStartSkillAction, Action);
                }
            }
        }

        public void Update(float deltaTime)
        {
            CurTime += deltaTime;

            if(Action != null)
            {
                Action.Update(deltaTime);
                // Completion is checked right after the update, so the finish event is sent in the
                // frame the action's timer reaches its duration, before the action is recycled.
                if(Action.CheckComplete())
                {
                    Owner.SendEvent(eEvent.Role_OnFinishSkillAction, Action);
                    Action.Recycle();
                    Action = null;
                }
            }

            var items = mColliders;
            int count = items.Count;
            if (count > 0)
            {
                SkillCollider item;
                for(int i = 0; i < count; ++i)
                {
                    item = items[i];
                    if (item != null)
                    {
                        item.Update(deltaTime);
                        // A finished collider sends SkillColliderFinish while still alive, then is
                        // recycled and removed.
                        if (item.CheckComplete())
                        {
                            SendTriggerEvent(eTriggerEventName.SkillColliderFinish, item);
                            item.Recycle();
                            items.RemoveAt(i);
                            continue;
                        } 
                        else
                        {
                            // SkillCollider.Update flips WaitChecked on each call, so hits are
                            // processed on the first, third, fifth and later odd updates of each
                            // collider.
                            if(item.WaitChecked)
                            {
                                Owner.ProcessSkillHitEvents(this, item);
                            }
                        }
                    }
                }

                items.RemoveNullItems();
            }
        }

        public void FinishAction()
        {
            if(Action != null)
            {
                Action.Recycle();
                Action = null;
            }
        }

        public ConditionParameter GetTriggerParameter(int id)
        {
            if(Owner != null)
            {
                return Owner.GetParameter(id);
            }

            return null;
        }

        public void SendTriggerEvent(eTriggerEventName eventName, object data)
        {
            if(eventName != eTriggerEventName.SkillActive)
            {
                var level = Level;
                if(level != null && level.IsWeapon)
                {
                    // For weapon-level skills, every event other than SkillActive is dropped
                    // during the cooldown, and this cooldown ignores attack speed. With
                    // CoolDownTime 2, an event 1.5 seconds after StartCoolDownTime never reaches
                    // the triggers.
                    if (CurTime - StartCoolDownTime < CoolDownTime)
                    {
                        return;
                    }
                }
            }

            SkillTrigger item;
            var items = mTriggers;
            int count = items.Count;
            for (int i = 0; i < count; ++i)
            {
                item = items[i];
                if(item != null)
                { item.HandleTriggerEvent(eventName, data); }
            }
        }

        public virtual double CalcDamage(SkillHitEvent hitEvent)
        {
            double result = 0;

            double atk = hitEvent.AtkAttributes.Attack;
            double def = hitEvent.DefAttributes.Defense;

            BitMask rootType = hitEvent.Attacker.SoulRoots;
            double[] atkAttrs = hitEvent.AtkAttributes.Attributes;
            double[] defAttrs = hitEvent.DefAttributes.Attributes;
            double formulaValue = hitEvent.FormulaValue;
            if(hitEvent.Attacker.Data is Monster)
            {
                // Monster attackers ignore the hit's FormulaValue and split the global BossSkill
                // value evenly over their soul roots; for example, 300 over 3 roots gives 100.
                formulaValue = DBManager.Instance.Globals.BossSkill / hitEvent.Attacker.Data.NumSoulRoot;
            }

            for (int i = 0; i < 6; i++)
            {
                // Roots 1 to 6 are tested in the attacker's SoulRoots mask, and each present root
                // adds its own damage term.
                if (rootType.ContainsValue(i + 1))
                {
                    // Root i + 1 reads attack damage from MetalAtk + i, the defender's penetration
                    // defense from MetalDef + i and attack penetration from ExtraMetalHurt + i.
                    double atkDamage = atkAttrs[(int)eRoleAttribute.MetalAtk + i];
                    double defPenetration = defAttrs[(int)eRoleAttribute.MetalDef + i];

                    double atkPenetration = atkAttrs[(int)eRoleAttribute.ExtraMetalHurt + i];

                    result += NumericalFormula.CalcSkillDamage(atk, def, atkDamage, defPenetration, formulaValue, atkPenetration);
                }
            }

            return result;
        }
    }
}
