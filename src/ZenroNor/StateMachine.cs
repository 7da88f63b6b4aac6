/*
 * Runtime state machine made of layers created from config, each running its own states. Run binds
 * an agent context and starts every layer at its default state. Update then ticks the layers each
 * frame, and Stop exits them and drops the context. Condition parameters live in the context, not
 * here, so without a context GetParameter returns null and SetParameter and ResetTrigger do
 * nothing. Changing a parameter only flags layers; their transitions are checked on the next
 * Update.
 */
using IxneNo.Core;
using System;

namespace ZenroNor
{
    public class StateMachine : DBObjectRuntime
    {
        public IAgentContext Context { get; private set; }
        private FastArray<StateMachineLayer> mLayers = new FastArray<StateMachineLayer>(1);
        protected override void SuperCreate()
        {
            base.SuperCreate();
            var layers = GetVariable<FastArray<DBObject>>("Layers");
            if (layers != null)
            {
                var list = mLayers;
                var count = layers.Count;
                for (int i = 0; i < count; ++i)
                {
                    var layer = layers[i].PopRuntime<StateMachineLayer>();
                    // Each layer's index is its position in the Layers array, which GetLayerIndex
                    // returns and ForceToState and UpdateLayer expect.
                    layer.Init(this, i);
                    list.Add(layer);
                }
            }
        }
        protected override void OnRecycle()
        {
            // Recycling stops the layers first, so their current states are exited before pooling.
            Stop();
        }
        /// <summary>
        /// 寻找层级状态机
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public StateMachineLayer FindLayer(int id)
        {
            StateMachineLayer layer;
            var layers = mLayers;
            var count = layers.Count;
            for (int i = 0; i < count; ++i)
            {
                layer = layers[i];
                // Linear scan that returns the first layer with this ConfigId, or null.
                if (layer.ConfigId == id) return layer;
            }
            return null;
        }
        /// <summary>
        /// 寻找层级状态机
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public StateMachineLayer FindLayer(string name)
        {
            StateMachineLayer layer;
            var layers = mLayers;
            var count = layers.Count;
            for (int i = 0; i < count; ++i)
            {
                layer = layers[i];
                if (layer.ConfigName == name) return layer;
            }
            return null;
        }
        /// <summary>
        /// 获取层级索引,不存在返回-1
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetLayerIndex(int id)
        {
            var layer = FindLayer(id);
            if (layer != null)
            {
                return layer.Index;
            }
            return -1;
        }
        /// <summary>
        /// 运行状态机
        /// </summary>
        public void Run(IAgentContext context)
        {
            // Set before the layers run, because entering a state sends events through the layer's
            // Context, which reads this property.
            Context = context;

            StateMachineLayer layer;
            var layers = mLayers;
            var count = layers.Count;
            for (int i = 0; i < count; ++i)
            {
                layer = layers[i];
                if (layer != null)
                    layer.Run();
            }
        }
        /// <summary>
        /// 停止状态机
        /// </summary>
        public void Stop()
        {
            // The context check makes Stop a no-op when the machine is not running. Layers stop
            // while Context is still set, so anything reading StateMachineLayer.Context during
            // exit still sees it.
            if (Context != null)
            {
                StateMachineLayer layer;
                var layers = mLayers;
                var count = layers.Count;
                for (int i = 0; i < count; ++i)
                {
                    layer = layers[i];
                    if (layer != null)
                        layer.Stop();
                }
                Context = null;
            }
        }
        /// <summary>
        /// 重置条件参数
        /// </summary>
        /// <param name="id"></param>
        public void ResetTrigger(int id)
        {
            // Goes through GetParameter, so it needs a context; unknown ids are ignored.
            var variable = GetParameter(id);
            if (variable != null)
            {
                variable.ResetTrigger();
            }
        }
        /// <summary>
        /// 强制进入某状态
        /// </summary>
        /// <param name="stateName"></param>
        /// <param name="layerIndex"></param>
        public void ForceToState(string stateName, int layerIndex)
        {
            // layerIndex is a position in the layer array, not a ConfigId; use GetLayerIndex to
            // convert.
            var layer = mLayers[layerIndex];
            if (layer != null)
            {
                layer.ForceToState(stateName);
            }
        }

        public ConditionParameter GetParameter(eParameters id)
        {
            return GetParameter((int)id);
        }
        /// <summary>
        /// 获取条件参数
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ConditionParameter GetParameter(int id)
        {
            if (Context != null)
            {
                return Context.GetParameter(id);
            }
            return null;
        }
        public void SetParameter(eParameters id, object value)
        {
            SetParameter((int)id, value);
        }
        /// <summary>
        /// 设置条件参数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        public void SetParameter(int id, object value)
        {
            var variable = GetParameter(id);
            if (variable != null)
            {
                // Layers are flagged only when SetValue reports true; otherwise nothing is
                // re-evaluated.
                if (variable.SetValue(value))
                {
                    TriggerUpdate();
                }
            }
        }
        /// <summary>
        /// 刷新状态机
        /// </summary>
        /// <param name="deltaTime"></param>
        public void Update(float deltaTime)
        {
            if (Context != null)
            {
                // Without a context Update is a no-op, so ticks before Run or after Stop do
                // nothing.
                UpdateLayers(deltaTime);
            }
        }
        /// <summary>
        /// 触发更新
        /// 注意：用于条件改变时触发更新，非每帧刷新
        /// </summary>
        public void TriggerUpdate()
        {
            // Only raises each layer's flag; the actual checks run inside the next Update.
            if (Context != null)
            {
                StateMachineLayer layer;
                var layers = mLayers;
                var count = layers.Count;
                for (int i = 0; i < count; ++i)
                {
                    layer = layers[i];
                    if (layer != null)
                        layer.TriggerUpdate();
                }
            }
        }

        private void UpdateLayers(float deltaTime)
        {
            var layers = mLayers;
            var count = layers.Count;
            for (int i = 0; i < count; ++i)
            {
                var layer = layers[i];
                if (layer != null)
                    layer.Update(deltaTime);
            }
        }
        /// <summary>
        /// Flags only the layer at index for a transition check on its next Update. It neither
        /// ticks the layer nor checks the context.
        /// </summary>
        public void UpdateLayer(int index)
        {
            var layer = mLayers[index];
            if (layer != null)
            {
                layer.TriggerUpdate();
            }
        }
    }
}
