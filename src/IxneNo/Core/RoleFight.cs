/*
 * Runs a role's combat: it owns the role's skills and buffs, updates them each frame, and passes
 * skill-action and collider-hit events on to every skill. On create, skills come from the role
 * data's active entries plus a divine stone skill from the equipped weapon. Equipping a weapon
 * swaps that weapon skill and the buffs it started. SelectSkill sets the skill and range that
 * TryAttack uses against the role's locked target, and mAction holds the skill action running
 * between the start and finish events. Skills and buffs are pooled objects, recycled when removed
 * or when the component is destroyed.
 */
using ZenroNor;
using UnityEngine;
using System.Collections.Generic;

namespace IxneNo.Core
{
    public class RoleFight : RoleComponent, IRoleFight
    {
        /// <summary>
        /// The skill action in progress. OnStartSkillAction sets it, and OnFinishSkillAction clears
        /// it only for the same action. Attacking reports whether it is set.
        /// </summary>
        private SkillAction mAction;
        private Skill mSelectedSkill;
        /// <summary>
        /// The skill created from the weapon's divine stone, kept so it and its buffs can be
        /// removed when the weapon changes.
        /// </summary>
        private Skill mDivineStone;

        public double FightDistance { get; private set; }

        public bool Attacking
        {
            get => mAction != null;
        }

        public FastArray<Skill> Skills { get; private set; }

        public FastArray<BuffBase> Buffs { get; private set; }

        public RoleFight()
        {
            Skills = new FastArray<Skill>(1);
            Buffs = new FastArray<BuffBase>(1);
            // Range used by TryAttack until SelectSkill picks a skill with its own range.
            FightDistance = 5;
        }

        protected override void OnCreate()
        {
            AddSkills();
        }

        protected override void OnEnable()
        {
            // Skills created before the component was enabled get SkillActive here. CreateSkill
            // sends the same event to skills added while the component is already enabled.
            FastArray<Skill> skills = Skills;
            int num = skills.Count;
            if (num > 0)
            {
                Skill skill;
                for (int i = 0; i < num; ++i)
                {
                    skill = skills[i];
                    if (skill != null)
                    {
                        skill.SendTriggerEvent(eTriggerEventName.SkillActive, skill);
                    }
                }
            }
        }

        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            AddEventHandler(eEvent.Role_OnUseSkill, OnRoleUseSkill);
            AddEventHandler(eEvent.Role_OnStartSkillAction, OnStartSkillAction);
            AddEventHandler(eEvent.Role_OnFinishSkillAction, OnFinishSkillAction);
            AddEventHandler(eEvent.Role_OnSkillColliderHit, OnSkillColliderHit);
            AddEventHandler(eEvent.Role_BeSkillColliderHit, BeSkillColliderHit);
        }

        /// <summary>
        /// Only weapons replace the weapon skill. Any other item, or a null item, leaves the
        /// skills as they are.
        /// </summary>
        public void UpdateEquipment(BaseItem item)
        {
            if (item != null)
            {
                Equipment equipment = item.AsEquipment;
                if (equipment != null && equipment.Cfg.Type == (long)eEquipment.Weapon)
                {
                    RemoveWeaponSkills();
                    AddWeaponSkills(equipment);
                }
            }
        }

        public void AddRoleSkill(RoleSkill roleSkill)
        {
            // CreateSkill returns null when the skill data is missing, and in that case nothing is
            // added.
            Skill skill = CreateSkill(roleSkill.Skill, roleSkill.Action, roleSkill.Level);
            if (skill != null)
            {
                Skills.Add(skill);
            }
        }

        private Skill CreateSkill(DBObject data, DBObject action, SkillLevel skillLevel)
        {
            if (data == null) return null;
            // The skill instance comes from the data's runtime pool. Owner, level and action are
            // all set before the SkillActive trigger, so handlers of that event can see them.
            Skill skill = data.PopRuntime<Skill>();
            if (skill != null)
            {
                skill.SetOwner(Context);
                skill.SetLevel(skillLevel);
                skill.SetAction(action);
                if (Enabled)
                {
                    skill.SendTriggerEvent(eTriggerEventName.SkillActive, skill);
                }
            }
            return skill;
        }

        protected void RemoveWeaponBuff(Skill skill)
        {
            FastArray<BuffBase> buffs = Buffs;
            int num = buffs.Count;
            if (num > 0)
            {
                BuffBase buff;
                for (int i = 0; i < num; ++i)
                {
                    buff = buffs[i];
                    if (buff != null)
                    {
                        // Selects the buffs that this skill triggered. Each one is stopped,
                        // recycled and removed from the list.
                        if (buff.TriggerSource == skill)
                        {
                            buff.Stop();
                            buff.Recycle();
                            buffs.RemoveAt(i);
                        }
                    }
                }
            }
        }

        protected void AddWeaponSkills(Equipment weapon)
        {
            if (weapon != null)
            {
                if (weapon.DivineStone != null)
                {
                    // The skill config is looked up by the divine stone's config Id as a string,
                    // and the stone object itself is passed as the skill's level.
                    DBObject db = DBManager.Instance.Skills.FindItem(weapon.DivineStone.Cfg.Id.ToString());
                    Skill skill = CreateSkill(db, null, weapon.DivineStone);
                    if (skill != null)
                    {
                        Skills.Add(skill);
                        mDivineStone = skill;
                    }
                }
            }
        }

        protected void RemoveWeaponSkills()
        {
            if (mDivineStone != null)
            {
                // Buffs are removed first, while mDivineStone still identifies them. Then the
                // skill leaves the list and is recycled.
                RemoveWeaponBuff(mDivineStone);
                Skills.Remove(mDivineStone);
                mDivineStone.Recycle();
                mDivineStone = null;
            }
        }

        protected void AddSkills()
        {
            // Only active entries become skills. The weapon's divine stone skill is added after
            // them.
            List<RoleSkill> roleSkills = Context.Data.Skills;
            foreach (RoleSkill roleSkill in roleSkills)
            {
                if (roleSkill.Active)
                {
                    AddRoleSkill(roleSkill);
                }
            }
            AddWeaponSkills(Context.Data.GetEquipment(eEquipment.Weapon));
        }

        protected void OnRoleUseSkill(object args)
        {
        }

        protected void OnFinishSkillAction(object args)
        {
            // Only the action now running clears mAction, so a late finish from an older action
            // leaves a newer one in place.
            if (mAction == args)
            {
                mAction = null;
            }
        }

        protected void OnStartSkillAction(object args)
        {
            SkillAction skillAction = args as SkillAction;
            if (skillAction != null)
            {
                mAction = skillAction;
                FastArray<Skill> skills = Skills;
                int num = skills.Count;
                if (num > 0)
                {
                    Skill skill;
                    for (int i = 0; i < num; ++i)
                    {
                        skill = skills[i];
                        if (skill != null)
                        {
                            // The skill that owns the action hears SkillActionStart, and every
                            // other skill hears OtherSkillActionStart with the same action.
                            if (skill == skillAction.Owner)
                            {
                                skill.SendTriggerEvent(eTriggerEventName.SkillActionStart, skillAction);
                            }
                            else
                            {
                                skill.SendTriggerEvent(eTriggerEventName.OtherSkillActionStart, skillAction);
                            }
                        }
                    }
                }
            }
        }

        protected void BeSkillColliderHit(object args)
        {
        }

        protected void OnSkillColliderHit(object args)
        {
            SkillHitEvent skillHitEvent = args as SkillHitEvent;
            if (skillHitEvent != null)
            {
                FastArray<Skill> skills = Skills;
                int num = skills.Count;
                if (num > 0)
                {
                    Skill skill;
                    for (int i = 0; i < num; ++i)
                    {
                        skill = skills[i];
                        if (skill != null)
                        {
                            // The skill whose collider hit hears SkillColliderHit, and every other
                            // skill hears OtherSkillColliderHit with the same event.
                            if (skill == skillHitEvent.Skill)
                            {
                                skill.SendTriggerEvent(eTriggerEventName.SkillColliderHit, skillHitEvent);
                            }
                            else
                            {
                                skill.SendTriggerEvent(eTriggerEventName.OtherSkillColliderHit, skillHitEvent);
                            }
                        }
                    }
                }
            }
        }

        protected override void OnDestroy()
        {
            // References are cleared before the arrays go back to the pool, and the base cleanup
            // runs last.
            mAction = null;
            mDivineStone = null;
            DBObjectRuntime.RecycleFastDBArray(Skills);
            DBObjectRuntime.RecycleFastDBArray(Buffs);
            base.OnDestroy();
        }

        public void RefreshAllSkillCd()
        {
            FastArray<Skill> skills = Skills;
            int num = skills.Count;
            if (num > 0)
            {
                Skill skill;
                for (int i = 0; i < num; ++i)
                {
                    skill = skills[i];
                    // Only skills whose level has IsZhanji set get their cooldown reset. Other
                    // skills keep their cooldown.
                    if (skill != null && skill.Level != null && skill.Level.IsZhanji)
                    {
                        skill.ResetCoolDownTime();
                    }
                }
                skills.RemoveNullItems();
            }
        }

        public void AddBuff(BuffBase buff)
        {
            // The owner is set before Start, and the buff is then kept in Buffs so UpdateBuffs
            // advances it each frame.
            buff.SetOwner(Context);
            buff.Start();
            Buffs.Add(buff);
        }

        public void SelectSkill(Skill skill)
        {
            mSelectedSkill = skill;
            if (skill != null)
            {
                // A null skill clears the selection but keeps the previous FightDistance.
                FightDistance = skill.UseRange;
            }
        }

        public bool TryAttack()
        {
            RoleContext target = Context.LockedTarget.Reference;
            Skill skill = mSelectedSkill;
            if (skill != null && target != null && target.ValidAndAlive)
            {
                // The test is strictly less than: with range 5, a target exactly 5 away is not
                // attacked. The role faces the target before the skill goes out. A true result
                // means the skill was passed to the context, whose UseSkill still does nothing if
                // the role is not Valid.
                float dis = Vector3.Distance(target.Position, Context.Position);
                if(dis < FightDistance)
                {
                    Context.RotateToTarget(target);
                    Context.UseSkill(target, skill);
                    return true;
                }
            }
            return false;
        }

        public Skill FindSkillBySkillLevel(SkillLevel level)
        {
            FastArray<Skill> roleSkills = Skills;
            int num = roleSkills.Count;
            if (num > 0)
            {
                Skill skill;
                for (int i = 0; i < num; ++i)
                {
                    skill = roleSkills[i];
                    // SkillLevel is compared by reference, so only a skill created with this exact
                    // level object matches.
                    if (skill != null && skill.Level == level) return skill;
                }
            }
            return null;
        }

        public Skill FindSkill(int configId)
        {
            FastArray<Skill> skills = Skills;
            int num = skills.Count;
            if (num > 0)
            {
                Skill skill;
                for (int i = 0; i < num; ++i)
                {
                    skill = skills[i];
                    if (skill != null && skill.ConfigId == configId) return skill;
                }
            }
            return null;
        }

        protected void UpdateSkills(float deltaTime)
        {
            FastArray<Skill> skills = Skills;
            int num = skills.Count;
            if (num > 0)
            {
                Skill skill;
                for (int i = 0; i < num; ++i)
                {
                    skill = skills[i];
                    if (skill != null)
                    {
                        skill.Update(deltaTime);
                    }
                }
                skills.RemoveNullItems();
            }
        }

        protected void UpdateBuffs(float deltaTime)
        {
            FastArray<BuffBase> buffs = Buffs;
            int num = buffs.Count;
            if (num > 0)
            {
                BuffBase buff;
                for (int i = 0; i < num; ++i)
                {
                    buff = buffs[i];
                    if (buff != null)
                    {
                        buff.Update(deltaTime);
                        // Each buff is advanced first. A buff that reports complete is then
                        // stopped, recycled and dropped in the same pass.
                        if (buff.CheckComplete())
                        {
                            buff.Stop();
                            buff.Recycle();
                            buffs.RemoveAt(i);
                        }
                    }
                }
                buffs.RemoveNullItems();
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            // Skills update before buffs on every frame.
            UpdateSkills(deltaTime);
            UpdateBuffs(deltaTime);
        }
    }
}
