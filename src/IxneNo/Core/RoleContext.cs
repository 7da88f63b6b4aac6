/*
 * Keeps the live state of one role in a scene: health, position, rotation, camp, targets, and
 * links to its move and fight components, all on top of pooled BaseRole data. SetSpawner or
 * Restore fills in identity and placement, and DBAwake takes starting health and speed from the
 * final attributes. EnterScene registers the role with a SceneContext. Actions such as StartMove,
 * UseSkill and buff heal or damage reach that scene's controller only while the role is Valid.
 * ReduceHealth calls Die when health reaches zero and Relive brings the role back. RemoveSelf only
 * sets a flag that the scene's update acts on, and OnRecycle clears per-use references before the
 * role returns to the pool.
 */
using ZenroNor;
using PelbeRa; using Skill = ZenroNor.Skill;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace IxneNo.Core
{
    public class RoleContext : DBContext<BaseRole>, IAgentContext
    {
        /// <summary>
        /// The scene the role is in. It is null before EnterScene and after ExitScene, and a
        /// non-null value is part of what makes the role Valid.
        /// </summary>
        private SceneContext mScene;

        public bool Alive { get; private set; }

        public bool Removed { get; private set; }

        public float Hp
        {
            // Health as a fraction of the maximum: 30 of 120 gives 0.25. A MaxHealth of 0 makes
            // the double division give infinity or NaN instead of throwing.
            get => (float)(Health / MaxHealth);
        }

        public double Health { get; private set; }

        public double MaxHealth { get; private set; }

        public double MoveSpeed { get; private set; }

        /// <summary>
        /// Scene time at the moment of death. SceneContext compares it with the current time to
        /// decide relive or removal.
        /// </summary>
        public double DeadTime { get; private set; }

        public string Killer { get; private set; }

        public string PlayerName { get; private set; }

        public int Sex { get; private set; }

        public double SceneTime
        {
            // Falls back to the context's own Time when the role is in no scene.
            get => mScene == null ? Time : mScene.Time;
        }

        public bool IsHero
        {
            get => Data is Hero;
        }

        public IRoleMove MoveComponent { get; private set; }

        public IRoleFight FightComponent { get; private set; }

        public RoleAttrCollection Attr
        {
            get => Data.Attr.Final;
        }

        public BitMask SoulRoots
        {
            get => Data.SoulRoots;
        }

        public eMonsterType MonsterType { get; private set; }

        /// <summary>
        /// The opponent in a PK fight. Die clears it on this role, and also on the opponent when
        /// the opponent points back here.
        /// </summary>
        public readonly CtxReference<RoleContext> PkTarget = new CtxReference<RoleContext>(null);

        public readonly CtxReference<RoleContext> LockedTarget = new CtxReference<RoleContext>(null);

        public EntitySpawner Spawner { get; private set; }

        public eCamp Camp { get; private set; }

        public Vector3 Position { get; private set; }

        public Quaternion Rotation { get; private set; }

        public bool Dead
        {
            get => !Alive;
        }

        public bool Invalid
        {
            get => !Valid;
        }

        public bool Valid
        {
            get
            {
                // Scene calls check this first, so mScene is known to be non-null before they
                // dereference it.
                return !Destroyed && mScene != null && !Removed;
            }
        }

        public bool ValidAndAlive
        {
            get
            {
                return Alive && Valid;
            }
        }

        public bool ValidAndDead
        {
            get
            {
                return Valid && Dead;
            }
        }

        public bool DeadOrInvalid
        {
            get
            {
                return Dead || Invalid;
            }
        }

        /// <summary>
        /// The spawner is recycled together with the role, and the PK and locked targets are
        /// cleared, so a pooled role carries nothing into its next use.
        /// </summary>
        protected override void OnRecycle()
        {
            base.OnRecycle();
            if (Spawner != null)
            {
                Spawner.Recycle();
                Spawner = null;
            }
            Killer = null;
            PlayerName = null;
            PkTarget.Reset(null);
            LockedTarget.Reset(null);
        }

        protected override void DBAwake()
        {
            Alive = true;
            // Health and MaxHealth both start at the final Health attribute, so a role always
            // wakes at full health.
            Health = Attr.Health;
            MaxHealth = Attr.Health;
            MoveSpeed = Attr.MoveSpeed;
            Data.ResetConditionParameters();
        }

        protected override void OnAddComponent(IComponent comp)
        {
            // The move check comes first, so a component implementing both interfaces is stored
            // only as MoveComponent.
            if (comp is IRoleMove)
                MoveComponent = (IRoleMove)comp;
            else if (comp is IRoleFight) FightComponent = (IRoleFight)comp;
        }

        protected override void OnRemoveComponent(IComponent comp)
        {
            // Compared by reference, so only the stored instance clears its slot.
            if (comp == MoveComponent)
            {
                MoveComponent = null;
            }
            else if (comp == FightComponent)
            {
                FightComponent = null;
            }
        }

        public IPlayer GetPlayer()
        {
            // Returns null when there is no spawner, when the spawner is not a player spawner, or
            // when the spawner has no player.
            if (Spawner is IPlayerSpawner)
            {
                IPlayerSpawner playerSpawner = Spawner as IPlayerSpawner;
                if (playerSpawner != null)
                {
                    return playerSpawner.GetPlayer();
                }
            }
            return null;
        }

        public void SetSpawner(EntitySpawner spawner)
        {
            // Camp and placement always come from the spawner. A player spawner sets MonsterType
            // to None and copies name and sex when it has a player. Any other spawner takes
            // MonsterType from its Creator and leaves it unchanged when Creator is null.
            Camp = spawner.Camp;
            Spawner = spawner;
            Position = spawner.Position;
            Rotation = spawner.Rotation;
            if (spawner is IPlayerSpawner)
            {
                IPlayerSpawner playerSpawner = Spawner as IPlayerSpawner;
                IPlayer player = playerSpawner.GetPlayer();
                if (player != null)
                {
                    PlayerName = player.Name;
                    Sex = player.Sex;
                }
                MonsterType = eMonsterType.None;
            }
            else if (spawner.Creator != null)
            {
                MonsterType = spawner.Creator.MonsterType;
            }
        }

        public void SetPosition(Vector3 position)
        {
            Position = position;
        }

        public void SetRotation(Quaternion rotation)
        {
            // Only the Y Euler angle (yaw) is kept, so pitch and roll in the argument are dropped.
            SetRotation(rotation.eulerAngles.y);
        }

        public void SetPosition(float x, float y, float z)
        {
            Position = new Vector3(x, y, z);
        }

        public void SetRotation(float angle)
        {
            Rotation = Quaternion.Euler(0, angle, 0);
        }

        public void RotateToTarget(RoleContext target)
        {
            if (target != null)
            {
                // The offset to the target is turned into a rotation, and SetRotation then keeps
                // only the yaw. A target directly along +X gives yaw 90, and a target above or
                // below does not tilt the role.
                SetRotation(Quaternion.FromToRotation(Vector3.forward, target.Position - Position));
            }
        }

        public ConditionParameter GetParameter(int id)
        {
            if (Data != null)
            {
                return Data.GetParameter(id);
            }
            return null;
        }

        public Vector3 GetBonePosition(eRoleBoneName boneName)
        {
            // A bone is matched by comparing its config name with the enum value's name, and the
            // first match wins. Its world point is the local bone offset scaled by Skin.Scale,
            // rotated by the role, then added to Position. A bone at (0,1,0) with scale 2 and no
            // rotation lands 2 units above the role. With no match, no skin or None, the role
            // position itself is returned.
            if (boneName != eRoleBoneName.None)
            {
                if (Data != null && Data.Skin != null)
                {
                    FastArray<RoleBone> bones = Data.Skin.Bones;
                    int num = bones.Count;
                    if (num > 0)
                    {
                        RoleBone bone;
                        for (int i = 0; i < num; ++i)
                        {
                            bone = bones[i];
                            if (bone != null && bone.ConfigName == boneName.ToString())
                            {
                                return Position + Rotation * bone.Position * Data.Skin.Scale;
                            }
                        }
                    }
                }
            }
            return Position;
        }

        public void Restore(S2CRoleEnterScene role)
        {
            // A message without a player is treated as a non-player role: empty name, sex 0 and
            // Camp2. A message with a player gets Camp1 and the player's name and sex.
            if (role.Player == null)
            {
                PlayerName = "";
                Sex = 0;
                Camp = eCamp.Camp2;
            }
            else
            {
                PlayerName = role.Player.Name;
                Sex = role.Player.Sex;
                Camp = eCamp.Camp1;
            }
            Position = role.Position.ToUnityVector3();
            // Only a yaw angle is sent, so pitch and roll are rebuilt as zero.
            Rotation = Quaternion.Euler(0.0f, role.Rotation, 0.0f);
            Health = role.Health;
            MaxHealth = role.MaxHealth;
            MoveSpeed = role.MoveSpeed;
            MonsterType = (eMonsterType)role.MonsterType;
            Data.SetElements(role.SoulRoots);
        }

        public void EnterScene(SceneContext scene)
        {
            // Does nothing while the role is already in a scene, even when a different scene is
            // passed. Clearing Removed lets a role that was removed before become Valid again.
            if (mScene == null)
            {
                Removed = false;
                mScene = scene;
                mScene.AddRole(this);
            }
        }

        public void ExitScene(SceneContext scene)
        {
            // Only the current scene can take the role out, and Removed is set so the role stays
            // invalid afterwards.
            if (mScene == scene && scene != null)
            {
                Removed = true;
                mScene = null;
            }
        }

        public void UpdateHealth(double health, double maxHealth)
        {
            Health = health;
            MaxHealth = maxHealth;
        }

        /// <summary>
        /// The spawner is told first, then the death time is read from mScene, which must be set
        /// when this runs.
        /// </summary>
        private void Die(string killer)
        {
            if (Spawner != null)
            {
                Spawner.OnRoleDie();
            }
            DeadTime = mScene.Time;
            Killer = killer;
            Alive = false;
            Health = 0;
            RoleContext target = PkTarget.Reference;
            if (target != null)
            {
                // The opponent's PkTarget is cleared only when it points back at this role, so an
                // opponent busy with someone else keeps its own target.
                if (target.PkTarget.Reference == this)
                {
                    target.PkTarget.Reset(null);
                }
            }
            PkTarget.Reset(null);
        }

        public void Relive()
        {
            // Has no effect on a living role. Health comes back to MaxHealth, and Role_OnRelive
            // tells the role's own handlers.
            if (!Alive)
            {
                Killer = null;
                Alive = true;
                Health = MaxHealth;
                SendEvent(eEvent.Role_OnRelive, null);
            }
        }

        public void ReduceHealth(double value, string attacker)
        {
            // Health may drop below zero. Die runs only on the change while Alive and then sets
            // Health to 0: 10 health hit for 15 goes to -5, then Die resets it to 0. Later hits on
            // the dead role never call Die again.
            Health -= value;
            if (Health <= 0 && Alive)
            {
                Die(attacker);
            }
        }

        public void RecoverHealth(double value)
        {
            // The result is capped at MaxHealth. Alive is not checked here.
            Health += value;
            if (Health > MaxHealth)
            {
                Health = MaxHealth;
            }
        }

        public void StartMove()
        {
            if (Valid)
            {
                // The role's own handlers get the event before the scene controller is told.
                SendEvent(eEvent.Role_OnStartMove, null);
                mScene.Controller.OnRoleStartMove(this);
            }
        }

        public void StopMove()
        {
            if (Valid)
            {
                SendEvent(eEvent.Role_OnStopMove, null);
                mScene.Controller.OnRoleStopMove(this);
            }
        }

        public void UseSkill(RoleContext defender, Skill skill)
        {
            if (Valid)
            {
                mScene.Controller.OnRoleUseSkill(this, defender, skill);
            }
        }

        public void ProcessSkillHitEvents(Skill skill, SkillCollider collider)
        {
            if (Valid)
            {
                mScene.Controller.ProcessSkillHitEvents(skill, collider);
            }
        }

        public void RecoverHealthByBuff(double value)
        {
            if (ValidAndAlive)
            {
                // The heal is sent to the controller as a Recover hit, with this role as both
                // attacker and defender. Health is not changed directly here.
                mScene.Controller.OnSkillHitResult(true, this, this, value, eSkillHitFormula.Recover);
            }
        }

        public void ReduceHealthByBuff(RoleContext attacker, double value)
        {
            if (ValidAndAlive)
            {
                // Buff damage is dropped when the attacker is null, invalid or dead.
                if (attacker != null && attacker.ValidAndAlive)
                {
                    mScene.Controller.OnSkillHitResult(true, attacker, this, value, eSkillHitFormula.Damage);
                }
            }
        }

        public RoleContext FindSceneRole(string gid)
        {
            if (Valid)
            {
                return mScene.FindRole(gid);
            }
            return null;
        }

        public FastArray<RoleContext> GetSceneRoles()
        {
            if (Valid)
            {
                return mScene.GetRoles();
            }
            return null;
        }

        public bool IsRightTarget(RoleContext target)
        {
            if (target != null && target.Valid)
            {
                // The target must be valid and in the same scene. IsRightAttackTarget below also
                // requires it to be alive.
                return target.mScene == mScene;
            }
            return false;
        }

        public bool IsRightAttackTarget(RoleContext target)
        {
            if (target != null && target.Valid && target.Alive)
            {
                return target.mScene == mScene;
            }
            return false;
        }

        public void RemoveSelf()
        {
            // Only sets the flag. SceneContext.UpdateRoles later takes the role out of its list
            // and recycles it.
            Removed = true;
        }

        protected override void OnUpdate(float deltaTime)
        {
            // Attributes are refreshed every frame, and a positive change in final Health becomes
            // the new MaxHealth. Current Health is left alone: 80 of 100 becomes 80 of 120, so Hp
            // drops from 0.8 to about 0.67.
            Data.Attr.UpdateAttributes(false);
            if (Data.Attr.Final.Health > 0.0 && Data.Attr.Final.Health != MaxHealth)
            {
                MaxHealth = Data.Attr.Final.Health;
            }
        }
    }
}
