/*
 * Runs one TCP client connection and reports its status to an INetMessageHandler. Connect parses
 * the address and starts an asynchronous connect; its callback hands the socket to OnConnect,
 * which moves Status to Connected. Sends go out asynchronously, each message tagged with the
 * socket it used, so late callbacks from an older socket are ignored. Receiving is polled:
 * ReceiveMessage must be called repeatedly. It reads a header, then a body that may arrive over
 * several calls, and passes each complete message to OnReceiveMessage for decoding and dispatch.
 * Disconnect and Recycle close the socket and clear all pending state.
 */
using System;
using System.Net.Sockets;
using PelbeRa;
using IxneNo;

namespace IxneNo.Core
{
    public class BaseNetwork
    {
        public static readonly char[] Separator = new char[]{ ':' };

        public string Host { get; private set; }

        public int Port { get; private set; }

        public bool Connected { get { return Status == eSocketStatus.Connected; } }

        public eSocketStatus Status { get; private set; }

        public INetMessageHandler MessageHandler { get; private set; }

        /// <summary>
        /// Reused for every header; its first four bytes hold the body size and the next two the
        /// message code, so HEADER_SIZE must be at least six.
        /// </summary>
        protected readonly byte[] mHeaderBuffer = new byte[NetMessage.HEADER_SIZE];

        /// <summary>
        /// Non-null only while a body is partly received; the next ReceiveMessage call continues
        /// it.
        /// </summary>
        protected NetMessage mReceiveState;

        protected Socket mSocket;

        // The socket of the connect in progress; a disconnect or a newer connect clears it.
        private Socket mConnecting;

        /// <summary>
        /// Must run before Connect so the handler receives status changes; Status starts as None.
        /// </summary>
        public void Init(INetMessageHandler handler = null)
        {
            Status = eSocketStatus.None;
            MessageHandler = handler;
        }

        public void Connect(string hostAndPort)
        {
            // Expects "host:port"; a missing port throws IndexOutOfRangeException, and a
            // non-numeric one makes Int32.Parse throw FormatException.
            string[] tab = hostAndPort.Split(Separator);
            Host = tab[0];
            Port = Int32.Parse(tab[1]);
            ConnectAsync();
        }

        public void Connect(string ip, int port)
        {
            Host = ip;
            Port = port;
            ConnectAsync();
        }

        /// <summary>
        /// Public so an already connected socket, such as one accepted by a listener, can be
        /// adopted without a connect.
        /// </summary>
        public void OnConnect(Socket socket)
        {
            mSocket = socket;
            UpdateSocketStatus(eSocketStatus.Connected);
        }

        public void Recycle()
        {
            // The handler is cleared first and no status is reported, so a recycled network
            // notifies nobody.
            MessageHandler = null;
            CloseSocket();
        }

        public void Disconnect()
        {
            // Status is set after closing; UpdateSocketStatus notifies only on change, so a second
            // Disconnect reports nothing.
            CloseSocket();
            UpdateSocketStatus(eSocketStatus.Disconnected);
        }

        private void CloseSocket()
        {
            // 先记录当前mSocket，再置空，防止Shutdown或Close时再次调用回调
            Socket socket = mSocket;
            mSocket = null;
            // Clearing mConnecting makes a connect that is still in progress close its socket when
            // it completes.
            mConnecting = null;
            mReceiveState = null;

            if (socket != null)
            {
                // 网络断开时Connected仍为true，但Send或Receive会报错
                try
                {
                    // A socket that lost its connection is closed too, only not shut down.
                    if (socket.Connected)
                    {
                        socket.Shutdown(SocketShutdown.Both);
                    }
                    socket.Close();
                }
                catch (Exception e)
                {
                    LogError(e.StackTrace);
                }
            }
        }

        private void UpdateSocketStatus(eSocketStatus status)
        {
            // Repeated states are dropped, so handlers see each transition once.
            if (status != Status)
            {
                Status = status;

                if (MessageHandler != null)
                {
                    MessageHandler.HandleNetStatus(status);
                }
            }
        }

        private void ConnectCallback(System.IAsyncResult ar)
        {
            // Runs on a thread pool thread, so OnConnect and the handler's Connected notice run
            // there too.
            Socket socket = ar.AsyncState as Socket;
            try
            {
                // EndConnect throws SocketException when the connect failed, which closes the
                // socket and reports Disconnected.
                socket.EndConnect(ar);
                // Disconnected or recycled while connecting: the late connection is dropped.
                if (socket != mConnecting)
                {
                    socket.Close();
                    return;
                }
                OnConnect(socket);
            }
            catch (SocketException e)
            {
                LogError(e.StackTrace);
                socket.Close();
                UpdateSocketStatus(eSocketStatus.Disconnected);
            }
        }

        private void ConnectAsync()
        {
            // A socket still open from an earlier connect is closed first.
            CloseSocket();
            // Connecting is reported before the socket exists, so a handler sees it even if socket
            // creation throws.
            UpdateSocketStatus(eSocketStatus.Connecting);

            try
            {
                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Stored before BeginConnect so the callback can tell whether this is still the
                // wanted connection.
                mConnecting = socket;
                socket.BeginConnect(Host, Port, new System.AsyncCallback(ConnectCallback), socket);
            }
            catch (SocketException e)
            {
                LogError(e.StackTrace);
                UpdateSocketStatus(eSocketStatus.Disconnected);
            }
        }

        /// <summary>
        /// 不会发生粘包，可以发送多条协议
        /// </summary>
        public void SendMessage(eEvent code, ProtoMessage msg)
        {
            // Does nothing when there is no connected socket; the message is not kept for later.
            if (mSocket != null && mSocket.Connected)
            {
                NetMessage message = PBClass.ToNetMessage(code, msg);

                try
                {
                    // The socket tag lets SendAsyncCallback ignore completions from a socket that
                    // has since been replaced.
                    message.State = mSocket;
                    mSocket.BeginSend(message.Data, 0, message.Size, SocketFlags.None, new System.AsyncCallback(SendAsyncCallback), message);
                }
                catch (SocketException e)
                {
                    LogError(e.StackTrace);
                    OnSendError(mSocket, message);
                }
            }
        }

        private void SendAsyncCallback(System.IAsyncResult ar)
        {
            NetMessage msg = ar.AsyncState as NetMessage;
            if (msg != null)
            {
                if (msg.State == mSocket)
                {
                    try
                    {
                        // Completion is reported only when EndSend reports the whole Size; the
                        // message is recycled either way.
                        if (msg.Size == mSocket.EndSend(ar))
                        {
                            if (MessageHandler != null)
                            {
                                MessageHandler.SendNetMessageComplete(msg.Code);
                            }
                        }
                        msg.Recycle();
                    }
                    catch (SocketException e)
                    {
                        LogError(e.StackTrace);
                        OnSendError(mSocket, msg);
                    }
                }
            }
        }

        private void OnSendError(Socket socket, NetMessage msg)
        {
            if (msg != null)
            {
                LogError(string.Format("发送失败:Code={0},Size={1},Sent={2}", msg.Code, msg.Size, msg.Progress));
            }

            // An error on an old socket is only logged; only the current socket triggers
            // Disconnect.
            if (socket == mSocket)
            {
                Disconnect();
            }
        }

        /// <summary>
        /// 有可能会粘包
        /// </summary>
        public void ReceiveMessage()
        {
            Socket socket = mSocket;
            if (socket != null && socket.Connected)
            {
                try
                {
                    // Two phases: with no partial message a new header is read; otherwise the
                    // pending body is continued.
                    if (mReceiveState == null)
                    {
                        // The header is read only once all of it is available, so this Receive
                        // does not wait on a short header.
                        if (socket.Available >= NetMessage.HEADER_SIZE)
                        {
                            if (socket.Receive(mHeaderBuffer, NetMessage.HEADER_SIZE, SocketFlags.None) == NetMessage.HEADER_SIZE)
                            {
                                int size = BitConverter.ToInt32(mHeaderBuffer, 0);
                                // A negative size cannot be a body length, so the connection is
                                // dropped.
                                if (size < 0)
                                {
                                    LogError("消息长度错误:" + size);
                                    OnReceiveError(socket);
                                    return;
                                }

                                NetMessage data = NetMessage.Create(size);
                                data.Code = BitConverter.ToUInt16(mHeaderBuffer, 4);

                                // A message with no body is dispatched straight from its header.
                                if (data.Size == 0)
                                {
                                    OnReceiveMessage(data);
                                }
                                else
                                {
                                    // Example: if 60 bytes of a 100-byte body arrive, Progress
                                    // becomes 60 and the message is kept in mReceiveState; a later
                                    // call reads the remaining 40 at offset 60.
                                    data.Progress = socket.Receive(data.Data, data.Size, SocketFlags.None);
                                    if (data.Remain == 0)
                                    {
                                        OnReceiveMessage(data);
                                    }
                                    else
                                    {
                                        mReceiveState = data;
                                    }
                                }
                            }
                            else
                            {
                                LogError("接收消息头失败");
                                OnReceiveError(socket);
                            }
                        }
                    }
                    else
                    {
                        if (socket.Available > 0)
                        {
                            NetMessage data = mReceiveState;
                            // Reads into the buffer at Progress and never more than Remain, so the
                            // body cannot run into the next message.
                            data.Progress += socket.Receive(data.Data, data.Progress, data.Remain, SocketFlags.None);
                            if (data.Remain == 0)
                            {
                                OnReceiveMessage(data);
                                // Cleared after dispatch so the next call starts with a new
                                // header.
                                mReceiveState = null;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure, including a closed socket, ends in OnReceiveError.
                    LogError(e.StackTrace);
                    OnReceiveError(socket);
                }
            }
        }

        /// <summary>
        /// Overridable so a subclass can choose the thread on which messages are handled.
        /// </summary>
        protected virtual void OnReceiveMessage(NetMessage data)
        {
            HandleMessage(data);
        }

        private void OnReceiveError(Socket socket)
        {
            if (socket == mSocket)
            {
                if (mReceiveState != null)
                {
                    // Logged before Disconnect, because CloseSocket clears mReceiveState.
                    LogError(string.Format("接收失败:Code={0},Size={1},Received={2}", mReceiveState.Code, mReceiveState.Size, mReceiveState.Progress));
                }
                Disconnect();
            }
        }

        protected void LogError(object msg)
        {
            GDebug.LogError(msg);
        }

        protected void HandleMessage(NetMessage data)
        {
            if (data != null)
            {
                ProtoMessage message;
                // A return of 0 from ToProtoMessage means success; any other code is logged and
                // drops the connection.
                int ret = PBClass.ToProtoMessage(data, out message);
                if (ret == 0)
                {
                    GDebug.LogWarning("处理协议:" + (eEvent)data.Code);
                    if (MessageHandler != null)
                    {
                        MessageHandler.HandleNetMessage(data.Code, message);
                    }
                }
                else
                {
                    GDebug.LogError("消息解析出错:" + data.Code + " 错误码:" + ret);
                    Disconnect();
                }

                // Always recycled after handling, so handlers get only the decoded ProtoMessage
                // and must not keep the NetMessage.
                data.Recycle();
            }
        }
    }
}
