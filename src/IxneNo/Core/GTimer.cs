using System.Collections.Concurrent;
using System.Collections.Generic;

namespace IxneNo.Core
{
    /// <summary>
    /// 时间管理器
    /// </summary>
    public class GTimer
    {
        private TickManager mTicks = new TickManager();

        /// <summary>
        /// 当前时间
        /// </summary>
        public double Current { get; private set; }

        public void Clear()
        {
            Current = 0;
            mTicks.Clear();
        }
        /// <summary>
        /// 延迟指定时间后调用voidHandler
        /// </summary>
        /// <param name="item">回调对象</param>
        /// <param name="delay">延迟时长，单位：秒</param>
        public void AddDelayCall(TickHandler item, float delay = 1)
        {
            // A delay call is a tick that runs once.
            mTicks.Add(item, delay, 1);
        }
        /// <summary>
        /// 移除DelayCall函数
        /// </summary>
        /// <param name="item">回调对象</param>
        public void RemoveDelayCall(TickHandler item)
        {
            mTicks.Remove(item);
        }
        /// <summary>
        /// 定时循环执行 
        /// </summary>
        /// <param name="item">回调对象</param>
        /// <param name="interval">执行间隔</param>
        /// <param name="loopCount">执行次数 （0表示无数次）</param>
        public void AddTick(TickHandler item, float interval = 0, int loopCount = 0)
        {
            // Interval 0 runs the handler every Update.
            mTicks.Add(item, interval, loopCount);
        }
        /// <summary>
        /// 移除Tick函数
        /// </summary>
        /// <param name="item">回调对象</param>
        public void RemoveTick(TickHandler item)
        {
            mTicks.Remove(item);
        }

        public void SetTime(double current)
        {
            Current = current;
        }
        public void Update(float deltaTime)
        {
            // Current is the time since Clear or the last SetTime, not wall time.
            Current += deltaTime;
            mTicks.Update(deltaTime);
        }
    }
}
