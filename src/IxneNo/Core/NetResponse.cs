/*
 * Serves one accepted connection. Connect adopts the socket and starts a worker thread that reads
 * messages, while each tick handles the queued messages on the tick thread. A subclass answers in
 * HandleNetMessage through Response, and the connection closes once a send completes or Time
 * passes Timeout.
 */
using PelbeRa;

namespace IxneNo.Core
{
    public class NetResponse : BaseContext, INetMessageHandler
    {
        public float Timeout = 60f;

        private readonly ThreadNetwork mNetwork = new ThreadNetwork();

        protected override void SuperCreate()
        {
            mNetwork.Init(this);
            GContext.I.AddTick(Update);
        }

        protected override void SuperRecycle()
        {
            mNetwork.Disconnect();
            GContext.I.RemoveTick(Update);
        }

        public void Connect(System.Net.Sockets.Socket socket)
        {
            mNetwork.OnConnect(socket);
            mNetwork.StartThread();
        }

        public virtual void SendNetMessageComplete(ushort code)
        {
            // Any finished send closes the connection, so each connection sends one reply.
            mNetwork.Disconnect();
        }

        public virtual void HandleNetStatus(eSocketStatus status)
        {

        }

        public virtual void HandleNetMessage(ushort code, ProtoMessage msg)
        {

        }

        protected override void OnUpdate(float deltaTime)
        {
            mNetwork.HandleMessages();

            if (Time > Timeout)
            {
                mNetwork.Disconnect();
            }
        }

        protected void Response(eEvent code, ProtoMessage msg)
        {
            mNetwork.SendMessage(code, msg);
        }
    }
}
