/*
 * Base for player-scoped modules: each instance enables itself automatically, subscribes to player
 * login and logout events and passes them to overridable hooks. It also offers a throttled red-dot
 * recount and shortcuts to the player context's network events.
 */
using PelbeRa;
using IxneNo.Core;

namespace DalleLio
{
    public class BaseModule : BaseComponent
    {
        public override bool    AutoEnable { get { return true; } }
        //
        public bool             NeedCountReddot { get; protected set; }
        public double           LastCountReddotTime { get; private set; }
        public static readonly float CountReddotInterval = 0.5f;
        public PlayerContext        Context { get { return GetContext<PlayerContext>(); } }
        /// <summary>
        /// Runs CountReddot only when a recount was requested and more than CountReddotInterval has
        /// passed since the last one. For example, with the last run at 10.0, Time 10.3 waits and
        /// Time 10.6 runs. The flag is cleared before the call, so CountReddot may request another
        /// recount for the next window.
        /// </summary>
        public void                 TryCountReddot()
        {
            if (NeedCountReddot && Context.Time - LastCountReddotTime > CountReddotInterval)
            {
                NeedCountReddot = false;
                LastCountReddotTime = Context.Time;
                CountReddot();
            }
        }
        protected virtual void      CountReddot() { }
        //
        protected override void     AddEventHandlers()
        {
            AddEventHandler(eEvent.Player_OnLogin, PlayerLogin);
            AddEventHandler(eEvent.Player_OnLogout, PlayerLogout);
        }
        protected void              PlayerLogin(object args) { OnPlayerLogin(args); }
        protected void              PlayerLogout(object args) { OnPlayerLogout(args); }
        protected virtual void      OnPlayerLogin(object args) { }
        protected virtual void      OnPlayerLogout(object args) { }

        public void                 AddNetEventHandler(eEvent id, NetEventHandler handler) { Context.AddNetEventHandler(id, handler); }
        public void                 SendNetEvent(eEvent code, ProtoMessage msg) { Context.SendNetEvent(code, msg); }
    }
}
