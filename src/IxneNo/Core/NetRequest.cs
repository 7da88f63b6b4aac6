/*
 * Sends one request over a short-lived connection and waits for its reply. Request records the
 * message and connects; when the network reports Connected the message is sent, and send
 * completion clears Data so another Request can start. The first reply is stored in Response, the
 * Callback runs and the connection closes. The per-tick update polls for data while a Callback is
 * pending and gives up after Timeout; any disconnect without a reply also runs the Callback, with
 * Response left null.
 */
using System;
using System.Net.Sockets;
using PelbeRa;

namespace IxneNo.Core
{
    public class NetRequest : BaseContext, INetMessageHandler
    {
        public string Host { get; private set; }

        public eEvent Code { get; private set; }

        public ProtoMessage Data { get; private set; }

        public ProtoMessage Response { get; private set; }

        public Action Callback { get; private set; }

        public float Timeout = 60f;

        private readonly BaseNetwork mNetwork = new BaseNetwork();

        protected override void SuperCreate()
        {
            mNetwork.Init(this);
            GContext.I.AddTick(Update);
        }

        protected override void SuperRecycle()
        {
            Host = null;
            Data = null;
            Callback = null;
            mNetwork.Disconnect();
            GContext.I.RemoveTick(Update);
        }

        public void Request(string host, eEvent code, ProtoMessage data, Action callback)
        {
            // A call made while Data is still set, meaning the last message was not sent, is
            // ignored.
            if (Data == null)
            {
                // Restarts the timer that OnUpdate compares against Timeout.
                SetTime(0d);

                Host = host;
                Code = code;
                Data = data;
                // The last request's reply is not this one's.
                Response = null;
                Callback = callback;
                mNetwork.Connect(host);
            }
        }

        public virtual void SendNetMessageComplete(ushort code)
        {
            if (code == (int)Code)
            {
                Data = null;
            }
        }

        public void HandleNetStatus(eSocketStatus status)
        {
            // 连接成功,发送数据
            if (status == eSocketStatus.Connected)
            {
                if (Data != null)
                {
                    // Runs on the thread that finished the connect, not on the tick thread.
                    mNetwork.SendMessage(Code, Data);
                }
            }
            // 连接断开,执行回调
            else if (status == eSocketStatus.Disconnected)
            {
                OnDisconnect();
            }
        }

        /// <summary>
        /// Any incoming code is taken as the reply.
        /// </summary>
        public void HandleNetMessage(ushort code, ProtoMessage msg)
        {
            OnResponse(msg);
            // The Disconnected notice that follows finds Response set and Callback cleared, so the
            // Callback does not run twice.
            mNetwork.Disconnect();
        }

        protected void OnResponse(ProtoMessage msg)
        {
            Response = msg;
            if (Callback != null)
            {
                // Cleared after it runs, so each request's Callback runs at most once.
                Callback();
                Callback = null;
            }
        }

        protected void OnDisconnect()
        {
            // A message that was never sent is dropped, so the next Request goes out.
            Data = null;
            // Reached on error, close or timeout; the Callback runs only if no reply arrived, and
            // the caller then sees Response as null.
            if (Response == null && Callback != null)
            {
                Callback();
                Callback = null;
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            // Polling stops once the Callback has run.
            if (Callback != null)
            {
                mNetwork.ReceiveMessage();

                if (Time > Timeout)
                {
                    // Runs the Callback before closing; the later Disconnected notice then finds
                    // nothing left to do.
                    OnDisconnect();
                    mNetwork.Disconnect();
                }
            }
        }
    }
}
