/*
 * Component on a prefab root that finds descendants by name and returns a component of the asked
 * type, searching breadth-first so the shallowest match wins; Data carries an arbitrary object for
 * the view.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalleLio
{
    /// <summary>
    /// 预制体根节点上的视图组件，按名字查找其下的节点(变量)
    /// </summary>
    public class NodeView : MonoBehaviour
    {
        public object Data { get; set; }

        /// <summary>
        /// 广度优先查找名为 variableName 的子节点(含未激活的)，返回其上的T组件；T为Transform时返回节点本身
        /// </summary>
        public T GetVariableAs<T>(string variableName) where T : Component
        {
            // GetChild ignores active state, so inactive nodes are searched too; the root itself
            // is never matched.
            var queue = new Queue<Transform>();
            queue.Enqueue(transform);
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                for (int i = 0; i < node.childCount; i++)
                {
                    var child = node.GetChild(i);
                    if (child.name == variableName)
                    {
                        // Covers T being Transform or a base type of it without a GetComponent
                        // call.
                        if (child is T t) return t;
                        var comp = child.GetComponent<T>();
                        // A name match without a T component does not stop the search; later nodes
                        // with the same name are still tried.
                        if (comp != null) return comp;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }
    }
}
