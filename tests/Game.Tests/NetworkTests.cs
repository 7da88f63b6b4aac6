/*
 * Exercises the client network layer over real loopback sockets: framing and reassembly of a split
 * message, request callbacks across refused and answered connections, a disconnect racing a
 * pending connect, and disconnection on an unparseable code. Each test opens a TcpListener on port
 * 0 so the system picks a free port, and stops it in a finally block. The Connect helper returns
 * the client, its recording handler and the server-side socket; the test then writes raw frame
 * bytes to that socket. The Receive helper polls the client until the handler has seen a message.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using IxneNo.Core;
using PelbeRa;
using Xunit;

namespace Game.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// Records only the most recent code, message and status, so each assertion sees the last
        /// callback the client made.
        /// </summary>
        class Handler : INetMessageHandler
        {
            public ushort Code;
            public ProtoMessage Message;
            public eSocketStatus Status;
            public void SendNetMessageComplete(ushort code) { }
            public void HandleNetMessage(ushort code, ProtoMessage msg) { Code = code; Message = msg; }
            public void HandleNetStatus(eSocketStatus status) { Status = status; }
        }

        /// <summary>
        /// Polls Connected for up to 200 × 10 ms, about two seconds, because the connect completes
        /// asynchronously after AcceptSocket returns.
        /// </summary>
        static (BaseNetwork, Handler, Socket) Connect(TcpListener listener)
        {
            var handler = new Handler();
            var net = new BaseNetwork();
            net.Init(handler);
            net.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            var peer = listener.AcceptSocket();
            for (int i = 0; i < 200 && !net.Connected; i++) Thread.Sleep(10);
            Assert.True(net.Connected);
            return (net, handler, peer);
        }

        /// <summary>
        /// ReceiveMessage is pumped by hand, up to about two seconds, and stops early once a
        /// message arrives or the client drops the link.
        /// </summary>
        static void Receive(BaseNetwork net, Handler handler)
        {
            for (int i = 0; i < 200 && handler.Message == null && net.Connected; i++)
            {
                net.ReceiveMessage();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void FramedMessageIsReadBackByTheReceivePath()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var (net, handler, peer) = Connect(listener);
                var sent = new S2CLoginAccount { Code = 3, Data = "{\"Account\":\"张三\"}" };
                var frame = PBClass.ToNetMessage(eEvent.S2CLoginAccount, sent);
                // The first four bytes hold a length that excludes the header, so that length plus
                // HEADER_SIZE must equal the full frame size.
                Assert.Equal(BitConverter.ToInt32(frame.Data, 0) + NetMessage.HEADER_SIZE, frame.Size);
                // Sent in two parts, so the receive path has to join a message split across reads.
                peer.Send(frame.Data, 0, 8, SocketFlags.None);
                // One receive between the two sends makes the client hold the first 8 bytes as a
                // partial frame.
                net.ReceiveMessage();
                Thread.Sleep(20);
                peer.Send(frame.Data, 8, frame.Size - 8, SocketFlags.None);
                Receive(net, handler);

                Assert.Equal((ushort)eEvent.S2CLoginAccount, handler.Code);
                var got = Assert.IsType<S2CLoginAccount>(handler.Message);
                Assert.Equal(3, got.Code);
                Assert.Equal(sent.Data, got.Data);
                net.Disconnect();
                peer.Close();
            }
            finally { listener.Stop(); }
        }

        [Fact]
        public void ARequestObjectCallsBackOnceForEachRequestRefusedOrAnswered()
        {
            // The second listener is started only to reserve a free port and is stopped at once,
            // so connecting to that port is refused.
            var served = new TcpListener(IPAddress.Loopback, 0);
            var closed = new TcpListener(IPAddress.Loopback, 0);
            served.Start();
            closed.Start();
            int servedPort = ((IPEndPoint)served.LocalEndpoint).Port, closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            try
            {
                var request = BaseContext.Create<NetRequest>();
                int calls = 0;
                // The expected count is cumulative over the calls, so each Ask checks that its one
                // request added exactly one callback.
                void Ask(int port, int expected)
                {
                    request.Request("127.0.0.1:" + port, eEvent.C2SLoginAccount, new C2SLoginAccount { Account = "a" }, () => calls++);
                    for (int i = 0; i < 300 && calls < expected; i++)
                    {
                        // The reply is written as soon as a connection is pending, before the
                        // request's message is read.
                        if (served.Pending())
                        {
                            var reply = PBClass.ToNetMessage(eEvent.S2CLoginAccount, new S2CLoginAccount { Code = 3 });
                            served.AcceptSocket().Send(reply.Data, 0, reply.Size, SocketFlags.None);
                        }
                        request.Update(0.02f);
                        Thread.Sleep(10);
                    }
                    Assert.Equal(expected, calls);
                }
                Ask(closedPort, 1);   // refused before the message went out
                Assert.Null(request.Response);
                Ask(servedPort, 2);
                // Only the answered request leaves a Response, and it is the parsed reply with its
                // Code of 3.
                Assert.Equal(3, Assert.IsType<S2CLoginAccount>(request.Response).Code);
                Ask(closedPort, 3);   // the earlier reply does not answer this one
                Assert.Null(request.Response);
            }
            finally { served.Stop(); }
        }

        [Fact]
        public void ADisconnectWhileConnectingDropsTheLateConnection()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var handler = new Handler();
                var net = new BaseNetwork();
                net.Init(handler);
                net.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                // Disconnect is called before the listener accepts, so the connection that
                // completes later must be closed rather than kept.
                net.Disconnect();
                var peer = listener.AcceptSocket();
                peer.ReceiveTimeout = 2000;
                // Receive returning 0 is end of stream; the two-second timeout makes the test fail
                // rather than hang if the client keeps the socket open.
                Assert.Equal(0, peer.Receive(new byte[1]));   // the client closed its side
                Assert.False(net.Connected);
                Assert.Equal(eSocketStatus.Disconnected, handler.Status);
                peer.Close();
            }
            finally { listener.Stop(); }
        }

        [Fact]
        public void UnknownCodeDisconnects()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var (net, handler, peer) = Connect(listener);
                // eEvent.S2CUseItem has no message class, so the client cannot parse it.
                var frame = PBClass.ToNetMessage(eEvent.S2CUseItem, new S2CHeartBeat { Time = 5 });
                peer.Send(frame.Data, 0, frame.Size, SocketFlags.None);
                Receive(net, handler);
                // No message reaches the handler; the unparsed frame ends in a Disconnected status
                // instead.
                Assert.Null(handler.Message);
                Assert.Equal(eSocketStatus.Disconnected, handler.Status);
                peer.Close();
            }
            finally { listener.Stop(); }
        }
    }
}
