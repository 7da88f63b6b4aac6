/*
 * Manages the game-server connection and login session for the local player. LoginGameServer
 * stores the account and server, then connects; a Connected status sends a login, and the login
 * reply either stores the Player or marks the server stopped. Incoming messages are routed in a
 * fixed order: login, heartbeat and notice replies by their type, and everything else by code
 * through a handler table that other code fills with AddNetEventHandler. Each update pumps
 * received messages and, once logged in, sends a heartbeat whose reply sets the server time. A
 * disconnect while logged in retries the connection up to four times, then offers a reconnect
 * alert.
 */
using System.Collections.Generic;
using IxneNo.Core;
using PelbeRa;

namespace DalleLio
{
    public class PlayerContext : BaseContext, INetMessageHandler
    {
        public string Account
        {
            // Account comes from mUserData and the other identity properties from mPlayer, so
            // Account is available after LoginGameServer while Name, Sex and RoleId only fill in
            // after a successful login reply.
            get => mUserData == null ? "" : mUserData.Account;
        }

        public int Sex
        {
            // Falls back to 1 rather than 0 when no player is logged in.
            get => mPlayer == null ? 1 : mPlayer.Sex;
        }

        public string Name
        {
            get => mPlayer == null ? "" : mPlayer.Name;
        }

        public string RoleId
        {
            get => mPlayer == null ? "" : mPlayer.Gid;
        }

        public Player Data
        {
            get => mPlayer;
        }

        /// <summary>
        /// Set while a login request is outstanding. It is cleared by the login reply or by a
        /// Disconnected status, and it stops C2SLogin from sending a duplicate for 30 seconds.
        /// </summary>
        private bool mWaitLoginServer = false;
        /// <summary>
        /// Set by login reply codes 1 to 3 and cleared only by LoginGameServer. While set,
        /// ConnectGameServer and SendNetEvent show a quit alert instead of doing network work.
        /// </summary>
        private bool mServerStopped = false;
        private double mReqLoginServerTime;
        /// <summary>
        /// Counts consecutive disconnects. It is reset to 0 on every Connected status.
        /// </summary>
        private int mRetryConnect;
        /// <summary>
        /// One heartbeat message is reused for every send, and its Time field doubles as the
        /// timestamp of the last send that OnUpdate measures against.
        /// </summary>
        private C2SHeartBeat mHeartBeat = new C2SHeartBeat();
        private readonly BaseNetwork mNetwork = new BaseNetwork();
        /// <summary>
        /// Maps message codes to handlers for every message type not handled directly in
        /// HandleNetMessage.
        /// </summary>
        private readonly Dictionary<ushort, NetEventHandler> mHandlers = new Dictionary<ushort, NetEventHandler>();

        private UserData mUserData;
        private UserGameServer mServer;
        private Player mPlayer;

        protected override void OnCreate()
        {
            mNetwork.Init(this);
            GContext.I.AddTick(Update);
        }

        private void ConnectGameServer()
        {
            if (mServerStopped)
            {
                AlertUtil.AlertQuitGame("服务器已断开连接");
                return;
            }

            // A connect already in progress is not restarted, so repeated reconnect requests only
            // show a notice.
            if (mNetwork.Status == eSocketStatus.Connecting)
            {
                GNotice.Show("正在连接游戏服务器");
            }
            else
            {
                // With no server chosen yet, nothing happens.
                if (mServer != null)
                {
                    mNetwork.Connect(mServer.Host);
                }
            }
        }

        protected void OnDisconnect()
        {
            // Retries only while a player is logged in; Disconnect clears mPlayer first, so a
            // disconnect reported after that takes no retry path.
            if (mPlayer != null)
            {
                // The pre-increment gives four immediate retries: counts 1 to 4 reconnect, and
                // count 5 or more schedules the reconnect prompt one second later. The count keeps
                // rising until a Connected status resets it.
                if (++mRetryConnect < 5)
                {
                    GDebug.LogError("尝试重新连接服务器");
                    ConnectGameServer();
                }
                else
                {
                    AddDelayCall(AlertReConnect, 1f);
                }
            }
        }

        public void HandleNetStatus(eSocketStatus status)
        {
            if (status == eSocketStatus.Connected)
            {
                mRetryConnect = 0;
                // Each successful connect, first or reconnect, sends the login again.
                C2SLogin();
            }
            else if (status == eSocketStatus.Disconnected)
            {
                // A login sent on the lost connection gets no reply.
                mWaitLoginServer = false;
                OnDisconnect();
            }
            else if (status == eSocketStatus.Connecting)
            {
                GNotice.Show("正在连接服务器");
            }
        }

        public void SendNetMessageComplete(ushort code)
        {

        }

        public void HandleNetMessage(ushort code, ProtoMessage msg)
        {
            // Type checks run before the table lookup, so a handler registered for the login,
            // heartbeat or notice codes is never called.
            if (msg is S2CLogin)
            {
                S2CLogin(msg);
            }
            else if (msg is S2CHeartBeat)
            {
                S2CHeartBeat(msg);
            }
            else if (msg is S2CNotice)
            {
                GNotice.ShowScrollNotice((msg as S2CNotice).Content);
            }
            else if (mHandlers.TryGetValue(code, out NetEventHandler handler))
            {
                // A code registered with a null handler is logged the same way as an unregistered
                // code.
                if (handler != null)
                {
                    handler(msg);
                }
                else
                {
                    GDebug.LogError("没有注册协议处理函数:" + code);
                }
            }
            else
            {
                GDebug.LogError("没有注册协议处理函数:" + code);
            }
        }

        public void AddNetEventHandler(eEvent id, NetEventHandler handler)
        {
            ushort code = (ushort)id;

            // The first handler for a code wins; a second registration for the same code is
            // silently ignored, not replaced.
            if (!mHandlers.ContainsKey(code))
            {
                mHandlers.Add(code, handler);
            }
        }

        public void RemoveNetEventHandler(eEvent id)
        {
            ushort code = (ushort)id;

            // Removes whatever handler holds the code, not only one added by a particular caller.
            if (mHandlers.ContainsKey(code))
            {
                mHandlers.Remove(code);
            }
        }

        public void SendNetEvent(eEvent code, ProtoMessage msg)
        {
            if (mServerStopped)
            {
                AlertUtil.AlertQuitGame("服务器已断开连接");
                return;
            }

            mNetwork.SendMessage(code, msg);
        }

        public void Disconnect()
        {
            // mPlayer is cleared before disconnecting so OnDisconnect sees no player and does not
            // retry, and OnUpdate stops sending heartbeats.
            mPlayer = null;
            mNetwork.Disconnect();
        }

        private void AlertReConnect(float delayTime)
        {
            AlertData data = new AlertData();
            data.Title = "提示";
            data.Content = "服务器已断开连接,是否重新连接";
            data.CancelLabel = "取消";
            data.ConfirmLabel = "确认";
            // Confirming reconnects through ConnectGameServer, which still refuses if the server
            // has been marked stopped.
            data.ConfirmHandler = () => { ConnectGameServer(); };
            data.CancelHandler = () => { };
            Gui.OpenWindow(eUIWindow.Alert, data);
        }

        private void C2SLogin()
        {
            if (mUserData != null && mServer != null)
            {
                // A pending login younger than 30 seconds blocks a resend. After 30 seconds
                // without a reply, a new login may go out even though the flag is still set.
                if (mWaitLoginServer && TimeHelper.SecondsSince(mReqLoginServerTime) < 30)
                {
                    GNotice.Show("正在登录游戏");
                    return;
                }

                mWaitLoginServer = true;
                mReqLoginServerTime = TimeHelper.Now;

                C2SLogin msg = new C2SLogin();
                msg.Account = mUserData.Account;
                msg.RoleId = mServer.RoleId;
                // Goes through SendNetEvent, so nothing is sent when the server is marked stopped.
                SendNetEvent(eEvent.C2SLogin, msg);
            }
        }

        private void S2CLogin(ProtoMessage args)
        {
            // Cleared for any reply, including failures, so a later login attempt is not blocked.
            mWaitLoginServer = false;
            var data = args as S2CLogin;

            if (data != null)
            {
                // Code 0 stores the player and announces the login. Codes 1 to 3 mark the server
                // stopped and show a quit alert. Any other code leaves the state unchanged apart
                // from clearing the wait flag.
                if (data.Code == 0)
                {
                    mPlayer = data.Data;
                    SendEvent(eEvent.Player_OnLogin, data.Data);
                }
                else if (data.Code == 1)
                {
                    mServerStopped = true;
                    AlertUtil.AlertQuitGame("服务器维护中");
                }
                else if (data.Code == 2)
                {
                    mServerStopped = true;
                    AlertUtil.AlertQuitGame("角色已被冻结");
                }
                else if (data.Code == 3)
                {
                    mServerStopped = true;
                    AlertUtil.AlertQuitGame("您的账号在异地登录，请确定是否本人操作");
                }
            }
        }

        public void LoginGameServer(UserData user, UserGameServer server)
        {           
            // A fresh login clears the stopped mark, which is the only way to undo it.
            mServerStopped = false;
            mUserData = user;
            mServer = server;
            ConnectGameServer();
        }

        private void S2CHeartBeat(ProtoMessage args)
        {
            var data = args as S2CHeartBeat;
            TimeHelper.SetServerTime(data.Time);
        }

        protected override void OnUpdate(float deltaTime)
        {
            // Received messages are dispatched from here, so HandleNetMessage runs inside this
            // update.
            mNetwork.ReceiveMessage();

            if (mPlayer != null)
            {
                // Sends at most one heartbeat per ten seconds, and only while a player is logged
                // in.
                if (TimeHelper.SecondsSince(mHeartBeat.Time) > 10)
                {
                    mHeartBeat.Time = TimeHelper.Now;
                    SendNetEvent(eEvent.C2SHeartBeat, mHeartBeat);
                }
            }
        }
    }
}
