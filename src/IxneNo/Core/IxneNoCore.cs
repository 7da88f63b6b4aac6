/*
 * Declares the contracts that game objects here are built on. A context owns components, ticks,
 * delayed calls and eEvent-keyed listeners; components receive that context through Create and are
 * updated with a frame delta. Players and agents that carry a config id extend the context.
 * Separate contracts cover roles, scenes, network clients and thread work items. The alias for
 * Skill makes every unqualified Skill in these signatures mean ZenroNor.Skill.
 */
using ZenroNor;
using PelbeRa; using Skill = ZenroNor.Skill;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;

using UnityEngine;

namespace IxneNo.Core
{
    /// <summary>
    /// Inside IxneNo.Core this delegate takes precedence over System.EventHandler, even though
    /// System is imported. Here the name means a handler with one object argument, not the
    /// sender/EventArgs pair.
    /// </summary>
    public delegate void EventHandler(object args);
    public interface IAgent
    {
        ConditionParameter GetParameter(int id);
    }
    public interface IAgentContext : IDBContext, IAgent
    {
    }
    public interface IAniState
    {
        float NormalizedTime { get; }

        bool IsName(string name);
    }
    public interface IAniTransition
    {
        float NextNormalizedTime { get; }

        bool IsNextStateName(string name);
    }
    public interface IBag
    {
        bool TryConsumeLingshi(long num);
    }
    public interface IClient : IThreadWorkItem
    {
        void PlayerLoginOtherClient(IClient other);
        void SendNetMessage(eEvent code, ProtoMessage msg);
    }
    public interface IComponent
    {
        bool Destroyed { get; }
        bool Enabled { get; }

        void SetEnable(bool enabled);

        void Create(IContext context);

        void Update(float deltaTime);

        void Destroy();
    }
    /// <summary>
    /// Gid is declared again here although IGid already has it. A single public Gid property on an
    /// implementing class satisfies both interfaces.
    /// </summary>
    public interface IContext : IEventDispatcher, IGid
    {
        string Gid { get; }

        void AddTick(TickHandler item, float interval = 0, int loopCount = 0);
        void RemoveTick(TickHandler item);

        void AddDelayCall(TickHandler item, float interval = 1);
        void RemoveDelayCall(TickHandler item);

        /// <summary>
        /// The new() constraint means a component is constructed with no arguments. It gets its
        /// owning context through IComponent.Create rather than through a constructor.
        /// </summary>
        T AddComponent<T>() where T : IComponent, new();
        /// <summary>
        /// The defaults differ between these two methods. GetComponent with no argument may match
        /// subclasses of T, while RemoveComponent with no argument is called with includeSubClass
        /// false.
        /// </summary>
        T GetComponent<T>(bool includeSubClass = true) where T : IComponent;
        void RemoveComponent<T>(bool includeSubClass = false) where T : IComponent;

        void Recycle();
    }
    public interface IDBContext : IContext
    {
        int ConfigId { get; }
        string ConfigName { get; }
    }
    public interface IEventDispatcher
    {
        void SendEvent(eEvent id, System.Object args);

        bool AddListener(eEvent id, EventHandler handler);
        void RemoveListener(eEvent id, EventHandler handler);
        void RemoveListeners();
    }
    public interface IGid
    {
        string Gid { get; }
    }
    public interface ILinkItem
    {
        void Restore(long configId, string data, eObtainWay obtainWay);
        void Generate(long configId, eObtainWay obtainWay);

        string ToJson();
    }
    public interface INetMessageHandler
    {
        void SendNetMessageComplete(UInt16 code);
        void HandleNetMessage(UInt16 code, PelbeRa.ProtoMessage msg);
        void HandleNetStatus(eSocketStatus status);
    }
    public interface INode
    {
        UnityEngine.Vector3 Position { get; }
        UnityEngine.Quaternion Rotation { get; }

        void Recycle();
    }
    public interface IPlayer : IContext
    {
        int Sex { get; }
        string Name { get; }

        void SendNetEvent(eEvent code, ProtoMessage msg);
    }
    public interface IPlayerSpawner
    {
        void SetPlayer(IPlayer player);
        IPlayer GetPlayer();
    }
    /// <summary>
    /// With no access modifier this interface is internal, so only code in the same assembly can
    /// use it. Items pass as object, so value types are boxed on Push.
    /// </summary>
    interface IPool
    {
        object Pop();
        void Push(object o);
    }
    public interface IRoleFight : IComponent
    {
        FastArray<Skill> Skills { get; }
        bool Attacking { get; }
        double FightDistance { get; }

        void UpdateEquipment(BaseItem item);

        void AddRoleSkill(RoleSkill roleSkill);
        void SelectSkill(Skill skill);

        void AddBuff(BuffBase buff);

        bool TryAttack();
    }
    public interface IRoleController : IComponent
    {
    }
    public interface IRoleMove : IComponent
    {
        bool Arrived { get; }
        float GetTargetDistance(UnityEngine.Vector3 fromPosition);
        void SetTarget(UnityEngine.Vector3 target);
        /// <summary>
        /// These paths use PelbeRa.Vector3, while SetTarget and GetTargetDistance use
        /// UnityEngine.Vector3. Converting between the two types is up to the caller. GetMovePath
        /// fills the list the caller passes in rather than returning a new one.
        /// </summary>
        void GetMovePath(List<PelbeRa.Vector3> corners);
        void SetMovePath(List<PelbeRa.Vector3> corners);
        void Start();
        void Stop();
    }
    public interface ISceneController : IComponent
    {
        double SinceStartCombat { get; }
        double StartCombatTime { get; }
        void SpawnMonster(EntitySpawner spawner);
        void SpawnPlayer(EntitySpawner spawner);
        void PlayerEnterScene(IPlayer player);
        void PlayerSceneReady(IPlayer player);
        void PlayerExitScene(IPlayer player);
        void OnRoleEnterScene(RoleContext role);
        void OnRoleExitScene(RoleContext role);
        void OnRoleDie(RoleContext role, RoleContext killer);
        void OnRoleRelive(RoleContext role);
        void ProcessSkillHitEvents(Skill skill, SkillCollider collider);
        void OnRoleUseSkill(RoleContext attacker, RoleContext defender, Skill skill);
        void OnSkillHitResult(bool hit, RoleContext attacker, RoleContext defender, Double resultValue, eSkillHitFormula formula);
        void OnRoleStartMove(RoleContext role);
        void OnRoleStopMove(RoleContext role);
    }
    public interface ISearcher<T>
    {
        bool CheckValid(T item);

        ConditionParameter GetSearchParameter(int id, T item);

        float GetSearchOption(ISearchOption option, T item);
    }
    public interface ISearchOption
    {
    }
    public interface IStateMachineTransition
    {
        string SrcState { get; }

        string DstState { get; }

        float Duration { get; }

        float ExitTime { get; }

        FastArray<Condition> Conditions { get; }
    }
    public interface IThread
    {
        void AddWorkItem(IThreadWorkItem tick);
    }
    public interface IThreadWorkItem
    {
        bool WorkOnThread(IThread thread);
        void StartThreadWork(IThread thread);
        void UpdateThreadWork(float deltaTime);
        void StopThreadWork();

    }
    public interface ITrigger
    {
        ITriggerSource Source { get; }

        void SetSource(ITriggerSource source);

        void HandleTriggerEvent(ZenroNor.eTriggerEventName eventName, object args);
    }
    public interface ITriggerSource
    {
        void SendTriggerEvent(ZenroNor.eTriggerEventName eventName, System.Object args);
        ConditionParameter GetTriggerParameter(int id);
    }
    public interface IWeight
    {
        Double Weight { get; }
    }
    public delegate void NetEventHandler(PelbeRa.ProtoMessage msg);
    public delegate void TickHandler(float deltaTime);
    /// <summary>
    /// None is 0, so an uninitialised eAttrType field reads as None.
    /// </summary>
    public enum eAttrType
    {
        None,
        Base,
        Additional,
        Zhuling,
    }
}
