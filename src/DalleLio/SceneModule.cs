/*
 * Client module that keeps the current scene in step with server scene and role messages. A
 * change-scene message either reuses a cached SceneContext or builds one from scene config,
 * attaching a HomeSceneController for home scenes and a plain SceneController otherwise.
 * ChangeScene leaves the previous scene and loads the new asset behind a loading window. When
 * loading finishes, it tells the controller the player is ready and reports readiness to the
 * server. The server's scene-ready reply sets ReadyScene, the scene time and the combat start, and
 * replays the roles it lists; from then on OnUpdate lets the scene correct its clock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PelbeRa; using Skill = ZenroNor.Skill; using Vector3 = UnityEngine.Vector3;
using ZenroNor;
using IxneNo.Core;
using UnityEngine;

namespace DalleLio
{
    public class SceneModule : BaseModule
    {
        /// <summary>
        /// Scenes keyed by server scene id. Entries are added on first visit and never removed
        /// here, so returning to a scene id reuses its context and components.
        /// </summary>
        private Dictionary<string, SceneContext> mScenes = new Dictionary<string, SceneContext>();

        /// <summary>
        /// Set only once the server confirms the current scene is ready, and cleared on each scene
        /// change.
        /// </summary>
        public string ReadyScene { get; private set; }
        public SceneContext PreScene { get; private set; }
        public SceneContext CurScene { get; private set; }

        protected override void OnCreate()
        {
            base.OnCreate();
            AddNetEventHandler(eEvent.S2CChangeScene, S2CChangeScene);
            AddNetEventHandler(eEvent.S2CRoleEnterScene, S2CRoleEnterScene);
            AddNetEventHandler(eEvent.S2CRoleExitScene, S2CRoleExitScene);
            AddNetEventHandler(eEvent.S2CRoleStartMove, S2CRoleStartMove);
            AddNetEventHandler(eEvent.S2CRoleStopMove, S2CRoleStopMove);
            AddNetEventHandler(eEvent.S2CRoleUseSkill, S2CRoleUseSkill);
            AddNetEventHandler(eEvent.S2CSkillHitResult, S2CSkillHitResult);
            AddNetEventHandler(eEvent.S2CUpdateRoleHealth, S2CUpdateRoleHealth);

            AddNetEventHandler(eEvent.S2CSceneReady, S2CSceneReady);
            AddNetEventHandler(eEvent.S2CRoleDie, S2CRoleDie);
            AddNetEventHandler(eEvent.S2CRoleRelive, S2CRoleRelive);
        }

        public void ReqBackHome()
        {
            SendNetEvent(eEvent.C2SBackHome, new C2SBackHome());
        }

        void S2CChangeScene(ProtoMessage args)
        {
            var message = args as S2CChangeScene;
            // Messages of another type are ignored.
            if (message == null)
                return;
            // On a cache hit, the existing context is entered again with the message's table id.
            SceneContext scene;
            if (mScenes.TryGetValue(message.SceneId, out scene))
            {
                //已有场景缓存
                ChangeScene(scene, message.TableId);
            }
            else
            {
                // If the config id has no scene entry, the message is dropped and the current
                // scene stays.
                BaseScene dbScene = DBManager.Instance.Scenes.PopRuntime<BaseScene>(message.ConfigId);
                if (dbScene != null)
                {
                    scene = BaseContext.Create<SceneContext>(message.SceneId);
                    scene.SetDBObject(dbScene);
                    // The controller type follows the scene's config data type.
                    if (scene.Data is HomeScene)
                    {
                        scene.AddComponent<HomeSceneController>();
                    }
                    else
                    {
                        scene.AddComponent<SceneController>();
                    }

                    // Cached before ChangeScene so a later message with the same id takes the
                    // cached path. The TryGetValue above rules out a duplicate key here.
                    mScenes.Add(message.SceneId, scene);
                    ChangeScene(scene, message.TableId);
                }
            }
        }

        void ChangeScene(SceneContext scene, long tableId)
        {
            // Return history for the main layer is cleared before the switch.
            Gui.ClearReturnWindows(eUILayer.Main);
            // When returning home from certain scenes, their entry window reopens after loading:
            // Lilian tab 0, 1 or 2 for the three scene types below, or the Tower window. Null
            // means nothing reopens.
            TabWindowRequest reqOpenEntryWnd = null;
            //离开上个场景
            PreScene = CurScene;
            if (PreScene != null)
            {
                if (scene.Data is HomeScene)
                {
                    if (PreScene.Data is YaoShouSenLinScene)
                    {
                        reqOpenEntryWnd = new TabWindowRequest(eUIWindow.Lilian, false, 0);
                    }
                    else if (PreScene.Data is HuanJingScene)
                    {
                        reqOpenEntryWnd = new TabWindowRequest(eUIWindow.Lilian, false, 1);
                    }
                    else if (PreScene.Data is CiyuanScene)
                    {
                        reqOpenEntryWnd = new TabWindowRequest(eUIWindow.Lilian, false, 2);
                    }
                    else if (PreScene.Data is TowerScene)
                    {
                        reqOpenEntryWnd = new TabWindowRequest(eUIWindow.Tower, true);
                    }
                }

                // The old controller gets its exit hook and its roles are destroyed before
                // CurScene changes; the context itself stays in the cache.
                PreScene.Controller.PlayerExitScene(null);
                PreScene.DestroyRoles();
                GDebug.Log("退出场景->" + PreScene.ConfigName);
            }

            // Clearing ReadyScene stops OnUpdate from fixing time on the new scene until
            // S2CSceneReady for it arrives.
            ReadyScene = null;
            CurScene = scene;
            // The table is set and the enter hook runs before the asset load starts.
            CurScene.Data.SetTable(tableId);
            CurScene.Controller.PlayerEnterScene(null);
            string assetPath = scene.Data.AssetPath;
            Gui.OpenWindow(eUIWindow.Loading);
            // The asset loads under its file name. The callback runs after loading, reads CurScene
            // at that moment, and logs the captured scene.
            GScene.Load(Path.GetFileName(assetPath), assetPath, delegate
            {
                GDebug.Log("进入场景->" + scene.ConfigName);
                Gui.CloseWindow(eUIWindow.Loading);
                // MainMenu opens only if it is not already open, so it is opened once across scene
                // changes.
                if (!Gui.IsWindowOpened(eUIWindow.MainMenu))
                {
                    Gui.OpenWindow(eUIWindow.MainMenu);
                }
                // The controller's ready hook, which opens the scene's main UI, runs before the
                // server is told the client is ready.
                CurScene.Controller.PlayerSceneReady(null);
                C2SSceneReady();
                // The entry window chosen before the switch is opened last.
                if (reqOpenEntryWnd != null)
                {
                    Gui.OpenWindow(reqOpenEntryWnd.Name, reqOpenEntryWnd, reqOpenEntryWnd.DontReturn);
                }
            });
        }

        void S2CRoleEnterScene(ProtoMessage args)
        {
            var message = args as S2CRoleEnterScene;
            // Messages for a scene other than the current one are ignored. A role already present
            // is left untouched, so a repeated enter message does not add it twice.
            if (CurScene != null && CurScene.Gid == message.SceneId)
            {
                RoleContext role = CurScene.FindRole(message.RoleId);
                if (role == null)
                {
                    // An unknown config id drops the message without logging.
                    BaseRole baseRole = DBManager.Instance.Roles.PopRuntime<BaseRole>(message.ConfigId);
                    if (baseRole != null)
                    {
                        role = BaseContext.Create<RoleContext>(message.RoleId);
                        role.SetDBObject(baseRole);
                        // State is restored from the message before EnterScene, and the controller
                        // component is added after.
                        role.Restore(message);
                        role.EnterScene(CurScene);
                        role.AddComponent<ClientRoleController>();

                        // The role is broadcast on the player context under the same event id as
                        // the network message.
                        Context.SendEvent(eEvent.S2CRoleEnterScene, role);

                        // A boss monster also opens the boss health bar bound to this role.
                        if (role.MonsterType == eMonsterType.Boss)
                        {
                            Gui.OpenWindow(eUIWindow.BossHealthBar, role);
                        }
                    }
                }
            }
        }

        void S2CRoleExitScene(ProtoMessage args)
        {
            var message = args as S2CRoleExitScene;
            if (CurScene != null && CurScene.Gid == message.SceneId)
            {
                RoleContext role = CurScene.FindRole(message.RoleId);
                if (role != null)
                {
                    // The role is removed before listeners are notified, so handlers receive a
                    // role already taken out.
                    role.RemoveSelf();

                    Context.SendEvent(eEvent.S2CRoleExitScene, role);
                }
            }
        }

        void S2CRoleStartMove(ProtoMessage args)
        {
            // Move messages are dropped while no scene is current, and an unknown role is logged,
            // not created.
            if (CurScene == null)
                return;
            var message = args as S2CRoleStartMove;
            RoleContext ctx = CurScene.FindRole(message.RoleId);
            if (ctx != null)
            {
                // The role is snapped to the server's start point, then the path corners drive
                // movement.
                ctx.SetPosition(message.Position.ToUnityVector3());
                ctx.MoveComponent.SetMovePath(message.Corners);
            }
            else
            {
                GDebug.LogError("角色不存在->" + message.RoleId);
            }
        }

        void S2CRoleStopMove(ProtoMessage args)
        {
            if (CurScene == null)
                return;
            var message = args as S2CRoleStopMove;
            RoleContext ctx = CurScene.FindRole(message.RoleId);
            if (ctx != null)
            {
                ctx.SetPosition(message.Position.ToUnityVector3());
                // The role is snapped to the server position before its movement stops.
                ctx.MoveComponent.Stop();
            }
            else
            {
                GDebug.LogError("角色不存在->" + message.RoleId);
            }
        }

        void S2CRoleUseSkill(ProtoMessage args)
        {
            if (CurScene == null)
                return;
            var message = args as S2CRoleUseSkill;
            // Casts whose UseTime differs from the scene clock by more than 2 are dropped, e.g. at
            // scene time 50 only 48 to 52 are accepted.
            if (Math.Abs(message.UseTime - CurScene.Time) > 2)
            {
                return;
            }
            RoleContext attacker = CurScene.FindRole(message.RoleId);
            if (attacker != null && attacker.Valid)
            {
                // The skill is looked up by config id among the attacker's own skills.
                Skill skill = Common.FindByConfigId<Skill>(attacker.FightComponent.Skills, message.SkillId);
                if (skill != null)
                {
                    RoleContext defender = CurScene.FindRole(message.TargetId);
                    if (defender != null && defender.Valid)
                    {
                        //矫正自己的位置
                        Vector3 point = message.Position.ToUnityVector3();
                        // The attacker is moved to the server's cast point only if it is more than
                        // 0.5 away, so small drift is tolerated.
                        if (attacker.MoveComponent != null && attacker.MoveComponent.GetTargetDistance(point) > 0.5f)
                        {
                            attacker.SetPosition(point);
                        }
                        // Rotation comes before UseSkill, so the cast starts facing the defender.
                        attacker.RotateToTarget(defender);
                        attacker.UseSkill(defender, skill);
                    }
                    else
                    {
                        GDebug.LogError("角色不存在->" + message.TargetId);
                    }
                }
                else
                {
                    GDebug.LogError(message.RoleId + " 角色技能不存在->" + message.SkillId);
                }
            }
            else
            {
                GDebug.LogError("角色不存在->" + message.RoleId);
            }
        }

        void S2CSkillHitResult(ProtoMessage args)
        {
            if (CurScene == null)
                return;
            var message = args as S2CSkillHitResult;
            // Hit results use the same window of 2. Attacker or defender may be null here, and
            // OnSkillHitResult drops a null defender.
            if (Math.Abs(message.HitTime - CurScene.Time) > 2)
            {
                return;
            }
            CurScene.Controller.OnSkillHitResult(
                message.Hit, 
                CurScene.FindRole(message.Attacker), 
                CurScene.FindRole(message.Defender), 
                message.ResultValue, 
                (eSkillHitFormula)message.Formula);
        }

        void S2CUpdateRoleHealth(ProtoMessage args)
        {
            if (CurScene == null)
                return;
            var message = args as S2CUpdateRoleHealth;
            var role = CurScene.FindRole(message.RoleId);
            if (role != null)
            {
                role.UpdateHealth(message.Health, message.MaxHealth);
            }
            else
            {
                GDebug.LogError("角色不存在->" + message.RoleId);
            }
        }

        void S2CRoleDie(ProtoMessage args)
        {
            if (CurScene == null)
                return;
            var message = args as S2CRoleDie;
            var role = CurScene.FindRole(message.RoleId);
            if (role != null)
            {
                // Health is reduced by the full maximum, which takes it to zero or below, and the
                // killer id is passed along.
                role.ReduceHealth(role.MaxHealth, message.Killer);
                // The role's own event fires first, then the scene-level event on the player
                // context.
                role.SendEvent(eEvent.Role_OnDie);
                Context.SendEvent(eEvent.Scene_OnRoleDie, role);

                // Scenes with a positive ReliveTime offer revival, but only the local player's
                // role, matched by player name, gets the prompt.
                if (CurScene.Data.ReliveTime > 0)
                {
                    if (role.PlayerName == Context.Name)
                    {
                        RoleContext killer = CurScene.FindRole(message.Killer);
                        var reliveData = new ReliveData();
                        // The killer name is empty when the killer is not in the scene.
                        reliveData.Killer = killer == null ? "" : killer.PlayerName;
                        // ReliveTime is absolute: death time plus the scene's delay, e.g. dying at
                        // 120 with a delay of 10 gives 130.
                        reliveData.ReliveTime = message.DeadTime + CurScene.Data.ReliveTime;
                        reliveData.ReliveCost = CurScene.Data.ReliveCost;
                        reliveData.Role = new CtxReference<RoleContext>(role);
                        Gui.OpenWindow(eUIWindow.AlertRelive, reliveData);
                    }
                }
                else
                {
                    // Without revival, only YaoShouSenLinScene shows the death alert, and only to
                    // the local player.
                    if (CurScene.Data is YaoShouSenLinScene)
                    {
                        if (role.PlayerName == Context.Name)
                        {
                            Gui.OpenWindow(eUIWindow.AlertDie);
                        }
                    }
                }
            }
            else
            {
                GDebug.LogError("角色不存在->" + message.RoleId);
            }
        }

        void S2CRoleRelive(ProtoMessage args)
        {
            if (CurScene == null)
                return;
            var message = args as S2CRoleRelive;
            var role = CurScene.FindRole(message.RoleId);
            if (role != null)
            {
                // Relive runs for every role; only the local player's relive closes the prompt.
                role.Relive();

                if (role.PlayerName == Context.Name)
                {
                    Gui.CloseWindow(eUIWindow.AlertRelive);
                }
            }
            else
            {
                GDebug.LogError("角色不存在->" + message.RoleId);
            }
        }

        void S2CSceneReady(ProtoMessage args)
        {
            var message = args as S2CSceneReady;
            if (message == null || CurScene == null)
                return;

            // Ready replies for a scene that is no longer current are ignored.
            if (message.SceneId == CurScene.Gid)
            {
                ReadyScene = message.SceneId;
                // The scene clock is restored from the server before combat start is set, so
                // SinceStartCombat reads against the restored time.
                CurScene.RestoreTime(message.SceneTime);
                (CurScene.Controller as SceneController).SetStartCombatTime(message.StartCombatTime);

                if (message.Roles != null && message.Roles.Count > 0)
                {
                    // Each listed role goes through the same handler as a live enter message, so
                    // roles already in the scene are not added again.
                    foreach (var roleMessage in message.Roles)
                    {
                        S2CRoleEnterScene(roleMessage);
                    }
                }
            }
        }

        void C2SSceneReady()
        {
            var message = new C2SSceneReady();
            // Reads CurScene at send time; it is called from the load callback.
            message.SceneId = CurScene.Gid;
            SendNetEvent(eEvent.C2SSceneReady, message);
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (CurScene != null)
            {
                // The scene updates every frame, and TryFixTime runs only once the server has
                // confirmed this scene as ready.
                CurScene.Update(deltaTime);

                if (ReadyScene == CurScene.Gid)
                {
                    CurScene.TryFixTime();
                }
            }
        }
    }
}
