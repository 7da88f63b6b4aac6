/*
 * Runs a scene: its roles and players, its clock, and the entity groups defined by the BaseScene
 * data, with gameplay decisions handed to an ISceneController component. SkillHitEvent carries one
 * hit's attacker, defender, attributes, formula and buffs. Roles join through AddRole and are
 * updated each frame. They leave when flagged Removed, or in the case of non-heroes once two
 * seconds have passed since death, passing through OnRemoveRole, which takes them out of the scene
 * and recycles them. Dead heroes stay in the list and the controller is asked to relive them after
 * the data's ReliveTime. RestoreTime and TryFixTime keep the scene clock close to the wall clock.
 */
using System;
using System.Collections.Generic;
using ZenroNor;
using PelbeRa; using Skill = ZenroNor.Skill;

namespace IxneNo.Core
{
    public class SkillHitEvent
    {
        public eSkillHitFormula Formula;

        public double FormulaValue;

        public Skill Skill;

        public SkillCollider Collider;

        public RoleContext Attacker;

        public RoleContext Defender;

        public RoleAttrCollection AtkAttributes;

        public RoleAttrCollection DefAttributes;

        public List<BuffSpawner> Buffs;

        public void AddBuff(BuffSpawner spawner)
        {
            // The list is created on the first buff, so a null Buffs means the hit carries no
            // buffs.
            if (Buffs == null)
            {
                Buffs = new List<BuffSpawner>();
            }
            Buffs.Add(spawner);
        }
    }

    public class SceneContext : DBContext<BaseScene>
    {
        protected FastArray<RoleContext> mRoles = new FastArray<RoleContext>(1);
        protected FastArray<IPlayer> mPlayers = new FastArray<IPlayer>(1);

        public int NumPlayer
        {
            get => mPlayers.Count;
        }

        /// <summary>
        /// Wall-clock milliseconds that correspond to scene time zero.
        /// </summary>
        public double GlobalTimeOffset { get; private set; }

        public double TimeDifference
        {
            // Drift in milliseconds between the wall clock and scene time. With offset 7000, Now
            // 15000 and Time 5.5, the drift is |15000 − 7000 − 5500| = 2500.
            get => Math.Abs(TimeHelper.Now - GlobalTimeOffset - Time * 1000.0);
        }

        public ISceneController Controller { get; private set; }

        public void RestoreTime(double time)
        {
            SetTime(time);
            // Scene time is in seconds and is scaled by 1000 to match Now. Restoring time 3 at Now
            // 10000 gives an offset of 7000.
            GlobalTimeOffset = TimeHelper.Now - time * 1000.0;
        }

        public void TryFixTime()
        {
            // Drift of 2000 ms or less is tolerated. With the drift of 2500 above, the clock is
            // reset to (15000 − 7000) / 1000 = 8 seconds.
            if (TimeDifference > 2000)
            {
                SetTime((TimeHelper.Now - GlobalTimeOffset) / 1000.0);
            }
        }

        public void RemoveRoles()
        {
            FastArray<RoleContext> roles = mRoles;
            int num = roles.Count;
            if (num > 0)
            {
                RoleContext role;
                for (int i = 0; i < num; ++i)
                {
                    role = roles[i];
                    if (role != null)
                    {
                        // Roles are only flagged here. UpdateRoles removes them and notifies the
                        // controller on a later frame.
                        role.RemoveSelf();
                    }
                }
            }
        }

        public void DestroyRoles()
        {
            FastArray<RoleContext> roles = mRoles;
            int num = roles.Count;
            if (num > 0)
            {
                RoleContext role;
                for (int i = 0; i < num; ++i)
                {
                    role = roles[i];
                    if (role != null)
                    {
                        roles.RemoveAt(i);
                        // Passing false skips the controller's exit notice, so roles go straight
                        // back to the pool.
                        OnRemoveRole(role, false);
                    }
                }
                roles.Clear();
            }
        }

        protected override void OnAddComponent(IComponent comp)
        {
            if (comp is ISceneController)
            {
                Controller = comp as ISceneController;
            }
        }

        protected override void OnRemoveComponent(IComponent comp)
        {
            if (Controller == comp)
            {
                Controller = null;
            }
        }

        public FastArray<IPlayer> GetPlayers()
        {
            return mPlayers;
        }

        public FastArray<RoleContext> GetRoles()
        {
            return mRoles;
        }

        protected override void DBAwake()
        {
            // Player groups are set up before NPC groups, and each group gets its index within its
            // own list.
            InitEntityGroups(Data.PlayerGroups);
            InitEntityGroups(Data.NpcGroups);
        }

        protected void InitEntityGroups(FastArray<EntityGroup> groups)
        {
            if (groups != null)
            {
                for (int i = 0, num = groups.Count; i < num; ++i)
                {
                    groups[i].Init(this, i);
                }
            }
        }

        public void FinishCombat()
        {

        }

        public void FinishNpcGroups()
        {
            FinishEntityGroups(Data.NpcGroups);
        }

        public void FinishPlayerGroups()
        {
            FinishEntityGroups(Data.PlayerGroups);
        }

        public void StartNpcGroups()
        {
            StartEntityGroups(Data.NpcGroups);
        }

        public void StartPlayerGroups()
        {
            StartEntityGroups(Data.PlayerGroups);
        }

        public void StartNpcGroup(int index)
        {
            FastArray<EntityGroup> groups = Data.NpcGroups;
            // An index at or past the end of the list is ignored.
            if (groups.Count > index)
            {
                groups[index].Start();
            }
        }

        private void StartEntityGroups(FastArray<EntityGroup> groups)
        {
            if (groups != null)
            {
                for (int i = 0, length = groups.Count; i < length; ++i)
                {
                    groups[i].Start();
                }
            }
        }

        private void FinishEntityGroups(FastArray<EntityGroup> groups)
        {
            if (groups != null)
            {
                for (int i = 0, length = groups.Count; i < length; ++i)
                {
                    groups[i].Finish();
                }
            }
        }

        public void AddPlayer(IPlayer player)
        {
            mPlayers.Add(player);
            // The controller must already be attached as a component. The player is listed first,
            // then the controller, the scene's handlers and the player are told in that order.
            Controller.PlayerEnterScene(player);
            SendEvent(eEvent.Scene_OnPlayerEnterScene, player);
            player.SendEvent(eEvent.Player_OnEnterScene, this);
        }

        public void RemovePlayer(IPlayer player)
        {
            // Acts only if the player was listed. Notices go out in the reverse order of
            // AddPlayer.
            if (mPlayers.Remove(player))
            {
                player.SendEvent(eEvent.Player_OnExitScene, this);
                SendEvent(eEvent.Scene_OnPlayerExitScene, player);
                Controller.PlayerExitScene(player);
                if (Data.SinglePlayer)
                {
                    // In a single-player scene the player leaving ends the scene's content: every
                    // role is recycled and all groups are finished.
                    DestroyRoles();
                    FinishNpcGroups();
                    FinishPlayerGroups();
                }
                else
                {
                    // In a shared scene only this player's role is flagged, found by matching the
                    // player's Gid to a role Gid.
                    RoleContext role = FindRole(player.Gid);
                    if (role != null)
                    {
                        role.RemoveSelf();
                    }
                }
            }
        }

        public RoleContext FindRole(string roleId)
        {
            RoleContext role;
            FastArray<RoleContext> roles = mRoles;
            for (int i = 0, num = roles.Count; i < num; ++i)
            {
                role = roles[i];
                // Linear search, and the first role with the Gid wins.
                if (role != null && role.Gid == roleId)
                {
                    return role;
                }
            }
            return null;
        }

        public void AddRole(RoleContext role)
        {
            mRoles.Add(role);
            Controller.OnRoleEnterScene(role);
        }

        public void SpawnEntity(EntitySpawner spawner)
        {
            // Spawners of type PlayerSpawner go to SpawnPlayer. Every other spawner is treated as
            // a monster.
            if (spawner is PlayerSpawner)
            {
                Controller.SpawnPlayer(spawner as PlayerSpawner);
            }
            else
            {
                Controller.SpawnMonster(spawner);
            }
        }

        public void Broadcast(eEvent code, ProtoMessage msg)
        {
            IPlayer player;
            FastArray<IPlayer> players = mPlayers;
            for (int i = 0, num = players.Count; i < num; ++i)
            {
                player = players[i];
                if (player != null) player.SendNetEvent(code, msg);
            }
        }

        protected void OnRemoveRole(RoleContext role, bool notify)
        {
            if (notify) Controller.OnRoleExitScene(role);
            // ExitScene clears the role's scene and sets Removed before recycling, so the pooled
            // object is not Valid.
            role.ExitScene(this);
            role.Recycle();
        }

        protected override void OnUpdate(float deltaTime)
        {
            UpdateRoles(deltaTime);
            mPlayers.RemoveNullItems();
        }

        protected void UpdateRoles(float deltaTime)
        {
            FastArray<RoleContext> roles = mRoles;
            int num = roles.Count;
            if (num > 0)
            {
                RoleContext role;
                for (int i = 0; i < num; ++i)
                {
                    role = roles[i];
                    if (role != null)
                    {
                        // A flagged role is removed and recycled, with a controller notice, before
                        // it would be updated.
                        if (role.Removed)
                        {
                            roles.RemoveAt(i);
                            OnRemoveRole(role, true);
                        }
                        else
                        {
                            // The role updates first, so a death in this frame is already seen by
                            // the check below.
                            role.Update(deltaTime);
                            if (role.Dead)
                            {
                                if (role.IsHero)
                                {
                                    // A ReliveTime of zero or less turns automatic relive off.
                                    // With ReliveTime 5 and a death at 12, the controller is asked
                                    // on every frame after 17 until the hero is alive again.
                                    if (Data.ReliveTime > 0)
                                    {
                                        if (Time - role.DeadTime > Data.ReliveTime)
                                        {
                                            Controller.OnRoleRelive(role);
                                        }
                                    }
                                }
                                else
                                {
                                    // Any dead non-hero stays for more than 2 seconds of scene
                                    // time, then is removed and recycled with a controller notice.
                                    if (Time - role.DeadTime > 2)
                                    {
                                        roles.RemoveAt(i);
                                        OnRemoveRole(role, true);
                                    }
                                }
                            }
                        }
                    }
                }
                roles.RemoveNullItems();
            }
        }
    }
}
