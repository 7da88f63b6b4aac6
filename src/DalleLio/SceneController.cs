/*
 * Scene-level controller that turns player lifecycle calls and server combat results into
 * client-side effects. PlayerEnterScene, PlayerSceneReady and PlayerExitScene pass control to
 * overridable hooks. PlayerSceneReady first opens the scene's configured main window.
 * OnSkillHitResult picks a floating-text font from the hit formula and from whether the defender
 * is the local player, and OnRoleUseSkill runs a skill through target, action and cool-down.
 * ProcessSkillHitEvents tests bullet colliders against living roles once their damage delay has
 * passed, while StartCombatTime is set from outside and read back against the scene clock.
 */
using System;
using ZenroNor;
using IxneNo.Core;

namespace DalleLio
{
    public class SceneController : BaseComponent, ISceneController
    {
        public double StartCombatTime { get; protected set; }
        /// <summary>
        /// Elapsed scene time since combat began, e.g. Time 130 and StartCombatTime 100 give 30.
        /// Until SetStartCombatTime is called, StartCombatTime is 0, so this equals the full scene
        /// time.
        /// </summary>
        public double SinceStartCombat { get { return Context.Time - StartCombatTime; } }
        public PlayerContext LocalPlayer { get { return GApp.Player; } }
        public SceneContext Context { get { return GetContext<SceneContext>(); } }

        public void SetStartCombatTime(double time)
        {
            StartCombatTime = time;
        }

        protected virtual void OpenMainUI()
        {
            // Reads the scene's "MainUI" variable and defaults to Empty, so a scene without it
            // opens nothing.
            eSceneMainUI uiMain = Context.Data.GetVariable<eSceneMainUI>("MainUI", eSceneMainUI.Empty);
            if (uiMain != eSceneMainUI.Empty)
            {
                // The value is mapped onto eUIWindow by name, so each eSceneMainUI member in use
                // needs an eUIWindow member with the same name, or Enum.Parse throws.
                Gui.OpenWindow((eUIWindow)Enum.Parse(typeof(eUIWindow), uiMain.ToString()));
            }
        }

        protected virtual void OnPlayerEnterScene()
        {
        }

        protected virtual void OnPlayerSceneReady()
        {
        }

        protected virtual void OnPlayerExitScene()
        {
        }

        public void PlayerEnterScene(IPlayer player)
        {
            OnPlayerEnterScene();
        }

        public void PlayerSceneReady(IPlayer player)
        {
            // The main UI is requested before the subclass hook runs, so OnPlayerSceneReady
            // overrides run after it.
            OpenMainUI();
            OnPlayerSceneReady();
        }

        public void PlayerExitScene(IPlayer player)
        {
            OnPlayerExitScene();
        }

        public virtual void OnSkillHitResult(bool hit, RoleContext attacker, RoleContext defender, double resultValue, eSkillHitFormula formula)
        {
            // Results for a defender that was not found in the scene are dropped.
            if (defender == null) return;
            if (hit)
            {
                // Font 0 is the default style. Every recovery formula uses 1, and a non-recovery
                // hit on the local player, matched by player name, uses 2.
                int font = 0;
                if (formula == eSkillHitFormula.Recover
                    || formula == eSkillHitFormula.RecoverByConstant
                    || formula == eSkillHitFormula.RecoverByMaxHealth
                    || formula == eSkillHitFormula.RecoverByLostHealth)
                {
                    font = 1;
                }
                else
                {
                    if (defender.PlayerName == LocalPlayer.Name)
                    {
                        font = 2;
                    }
                }
                // The value is truncated toward zero before display, e.g. 123.9 shows as "123".
                defender.AddComponent<RoleCombatText>().ShowText(((long)resultValue).ToString(), font);
            }
            else
            {
                // A miss shows fixed text in the default font, whatever the formula.
                defender.AddComponent<RoleCombatText>().ShowText("s", 0);
            }
        }

        public virtual void OnRoleUseSkill(RoleContext attacker, RoleContext defender, Skill skill)
        {
            // Order is target, then action, then cool-down, so the action starts with the defender
            // already set.
            skill.SetTarget(defender);
            skill.StartAction();
            skill.StartCoolDown();
        }

        public virtual void OnRoleStartMove(RoleContext role)
        {
        }

        public virtual void OnRoleStopMove(RoleContext role)
        {
        }

        public virtual void ProcessSkillHitEvents(Skill skill, SkillCollider collider)
        {
            // Only bullet colliders are handled; other collider types produce no hits through this
            // method.
            if (collider is BulletCollider)
            {
                // Nothing is hit until the collider's running time reaches its DamageDelay.
                if (collider.CurTime >= collider.DamageDelay)
                {
                    if (collider.SingleTarget)
                    {
                        if (collider.CheckHitSingleTarget())
                        {
                            // A single-target bullet can hit only its stored target, resolved
                            // through its reference, and only when CheckHitSingleTarget passes.
                            collider.ProcessHitEvent(collider.Target.Reference);
                        }
                    }
                    else
                    {
                        // An area bullet refreshes its shape once, then tests it against every
                        // role in the scene.
                        collider.UpdateShape();
                        FastArray<RoleContext> roles = Context.GetRoles();
                        for (int i = 0, n = roles.Count; i < n; i++)
                        {
                            // Empty slots, dead roles and roles without a skin or skin collider
                            // are skipped.
                            if (roles[i] == null)
                                continue;
                            if (!roles[i].Alive)
                                continue;

                            RoleSkin skin = roles[i].Data.Skin;
                            if (skin == null)
                                continue;
                            if (skin.Collider == null)
                                continue;

                            // CheckRelation drops roles the skill may not affect before any
                            // geometry work is done.
                            if (!skill.CheckRelation(roles[i]))
                                continue;

                            var roleCollider = skin.Collider;
                            // The role's collider is moved to the role's current position and
                            // rotation before the intersection test, so the test uses where the
                            // role is now.
                            roleCollider.Update(roles[i].Position, roles[i].Rotation);
                            if (collider.Shape.Intersect(roleCollider))
                            {
                                collider.ProcessHitEvent(roles[i]);
                            }
                        }
                    }
                }
            }
        }

        public virtual void OnRoleEnterScene(RoleContext role)
        {
        }

        public virtual void OnRoleExitScene(RoleContext role)
        {
        }

        public virtual void OnRoleDie(RoleContext role, RoleContext killer)
        {
        }

        public virtual void OnRoleRelive(RoleContext role)
        {
        }

        public virtual void SpawnMonster(EntitySpawner spawner)
        {
        }

        public virtual void SpawnPlayer(EntitySpawner spawner)
        {
        }
    }
}
