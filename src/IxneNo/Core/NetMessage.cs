/*
 * A pooled network message made of a code, a logical Size and a byte buffer that may be longer
 * than Size, because buffers are reused. Create takes an instance from a static thread-safe stack
 * or builds a new one, SetSize grows the buffer and keeps its bytes, and Recycle returns the
 * instance to the stack. Progress tracks how much has been sent or received, and Remain gives the
 * rest.
 */
using System.Collections.Concurrent;
using UnityEngine;

namespace IxneNo.Core
{
    public class NetMessage
    {
        //消息头的长度
        public static readonly int HEADER_SIZE = 6;
        private static readonly ConcurrentStack<NetMessage> mPool = new ConcurrentStack<NetMessage>();

        public int Size { get; private set; } //消息长度

        public byte[] Data { get; private set; } //消息体

        public object State; //消息的状态

        public ushort Code; //消息码

        public int Progress; //消息接收或者发送的进度

        public int Remain { get => Size - Progress; }

        public void SetSize(int size)
        {
            // Sizes from 1 to 999999 are accepted. Anything else, including 0, sets Size to 0 and
            // leaves Data as it is. The buffer only ever grows, so a reused message may hold a
            // longer array than Size.
            if (size > 0 && size < 1000000)
            {
                this.Size = size;
                if (size > this.Data.Length)
                {
                    byte[] data = new byte[size];
                    for (int i = 0; i < this.Data.Length; i++)
                    {
                        data[i] = this.Data[i];
                    }
                    this.Data = data;
                }
            }
            else
            {
                this.Size = 0;
            }
        }

        /// <summary>
        /// 对两个数据包进行合并
        /// </summary>
        /// <param name="msg"></param>
        public void Combine(NetMessage msg)
        {
            // The current Size is captured before resizing, because SetSize overwrites it. If the
            // combined size falls out of range, Size becomes 0 and nothing is copied.
            int offset = Size;
            // For example, Size 10 plus msg.Size 6 gives Size 16, and msg's bytes are copied to
            // indices 10 to 15.
            SetSize(offset + msg.Size);
            if (Size > 0)
            {
                for (int i = 0; i < msg.Size; i++)
                {
                    Data[offset + i] = msg.Data[i];
                }
            }
        }

        /// <summary>
        /// 回收消息对象
        /// </summary>
        public void Recycle()
        {
            // Once the pool holds more than 5000 messages, this one is not pushed and is left to
            // the garbage collector.
            if (NetMessage.mPool.Count > 5000)
            {
                GDebug.LogError("NetMessage 对象池中的对象数量已经超过5000");
                return;
            }
            this.State = null;
            NetMessage.mPool.Push(this);
        }

        /// <summary>
        /// 根据尺寸获取一个消息对象，这个对象中的消息体将根据size字段进行初始化
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static NetMessage Create(int size = 8)
        {
            if (size < 0)
                size = 0;
            NetMessage msg = null;
            if (NetMessage.mPool.Count > 0)
            {
                // TryPop can still fail if another thread empties the stack after the Count check,
                // and then a new message is built below. Code and Progress are reset here because
                // Recycle does not reset them.
                if (NetMessage.mPool.TryPop(out msg))
                {
                    msg.Code = 0;
                    msg.Progress = 0;
                    msg.SetSize(size);
                    return msg;
                }
            }
            msg = new NetMessage();
            msg.Size = size;
            msg.Data = new byte[size];
            msg.Code = 0;
            msg.Progress = 0;
            return msg;
        }
    }
}
