/*
 * Moves receiving onto a pool thread. The thread polls ReceiveMessage every millisecond while
 * connected and queues finished messages, and HandleMessages, called from the owner's tick,
 * decodes and dispatches them there.
 */
using System.Threading;
using PelbeRa;
using IxneNo;

namespace IxneNo.Core
{
    public class ThreadNetwork : BaseNetwork
    {
        private System.Collections.Concurrent.ConcurrentQueue<NetMessage> mReceiveQueue = new System.Collections.Concurrent.ConcurrentQueue<NetMessage>();

        protected override void OnReceiveMessage(NetMessage data)
        {
            // Tags each message with its socket so HandleMessages can drop messages from a closed
            // connection.
            data.State = mSocket;
            mReceiveQueue.Enqueue(data);
        }

        public void StartThread()
        {
            ThreadPool.QueueUserWorkItem(ThreadUpdate);
        }

        public void HandleMessages()
        {
            while (mReceiveQueue.Count > 0)
            {
                NetMessage data;
                if (mReceiveQueue.TryDequeue(out data))
                {
                    // Messages from a replaced or closed socket are discarded without being
                    // handled.
                    if (data.State == mSocket)
                        HandleMessage(data);
                }
            }
        }

        private void ThreadUpdate(object o)
        {
            // The thread ends on its own once Status leaves Connected.
            while (Connected)
            {
                Thread.Sleep(1);
                ReceiveMessage();
            }
        }
    }
}
