/*
 * Keeps a registry of window and view types and one GuiLayer per eUILayer under a persistent
 * UIRoot object. Init must run before any window call, since the layers are created there. Opening
 * a mutex window closes every other mutex window on its layer and may push them onto that layer's
 * Returns list; closing a mutex window pops the last entry and reopens it. Each layer's Opened
 * list keeps the newest window at the end.
 */
using System;
using System.Collections.Generic;
using IxneNo.Core;
using UnityEngine;

namespace DalleLio
{
    /// <summary>
    /// 界面层
    /// </summary>
    public class GuiLayer
    {
        public eUILayer Layer { get; private set; }
        public UINodeContext Node { get; private set; }
        // 本层打开的窗口，最后一个在最上面
        public List<WindowInstance> Opened { get; private set; }
        // 被互斥窗口顶掉、关闭后要返回的窗口
        public List<WindowInstance> Returns { get; private set; }

        public GuiLayer(eUILayer layer, Transform root)
        {
            Layer = layer;
            Opened = new List<WindowInstance>();
            Returns = new List<WindowInstance>();
            // The layer node goes through SetParent(Transform), which also zeroes its local
            // position and rotation and sets unit scale under the root.
            Node = BaseContext.Create<UINodeContext>();
            Node.SetParent(root);
            Node.SetActive(true);
        }
    }

    /// <summary>
    /// 界面管理：注册窗口和子视图，按层打开关闭窗口。
    /// 同层的互斥(Mutex)窗口同时只开一个，被顶掉的窗口在新窗口关闭时返回。
    /// </summary>
    public static class Gui
    {
        private static Dictionary<eUIWindow, WindowInstance> mWindows = new Dictionary<eUIWindow, WindowInstance>();
        private static Dictionary<string, Type> mViews = new Dictionary<string, Type>();
        private static GuiLayer[] mLayers;

        public static GameObject Root { get; private set; }

        public static void Init()
        {
            Root = new GameObject("UIRoot");
            Root.AddComponent<RectTransform>();
            UnityEngine.Object.DontDestroyOnLoad(Root);
            // One layer per eUILayer value below Count, stored at the enum's int value, which
            // GetLayer indexes directly.
            mLayers = new GuiLayer[(int)eUILayer.Count];
            for (int i = 0; i < mLayers.Length; i++)
            {
                mLayers[i] = new GuiLayer((eUILayer)i, Root.transform);
            }
        }

        /// <summary>
        /// Registering the same name again replaces the earlier entry; T is only recorded as a Type
        /// and no instance is made here.
        /// </summary>
        public static void RegWindow<T>(eUIWindow name, string resName, string resBundle, eUILayer layer = eUILayer.Popup1, bool mutex = false) where T : UIWindow, new()
        {
            var window = new WindowInstance(name, layer, typeof(T));
            window.ResName = resName;
            window.ResBundle = resBundle;
            window.Mutex = mutex;
            mWindows[name] = window;
        }

        public static void RegView<T>(string viewName) where T : UIBase, new()
        {
            mViews[viewName] = typeof(T);
        }

        public static GuiLayer GetLayer(eUILayer layer)
        {
            // Throws if Init has not run or the value lies outside 0 to Count-1.
            return mLayers[(int)layer];
        }

        public static bool IsWindowOpened(eUIWindow name)
        {
            WindowInstance window;
            // An unregistered name reads as not open; a registered window counts as open only
            // while it is in its layer's Opened list.
            return mWindows.TryGetValue(name, out window) && GetLayer(window.Layer).Opened.Contains(window);
        }

        /// <summary>
        /// 打开窗口。互斥窗口会关掉同层已打开的互斥窗口，dontReturn 为 false 时被关掉的窗口记入返回栈
        /// </summary>
        public static void OpenWindow(eUIWindow name, object data = null, bool dontReturn = false)
        {
            WindowInstance window;
            if (!mWindows.TryGetValue(name, out window))
            {
                GDebug.LogError("没有注册窗口->" + name);
                return;
            }
            var layer = GetLayer(window.Layer);
            if (window.Mutex)
            {
                // Iterates a copy so Opened can be changed inside the loop; non-mutex windows on
                // the same layer stay open.
                foreach (var other in layer.Opened.ToArray())
                {
                    if (other != window && other.Mutex)
                    {
                        layer.Opened.Remove(other);
                        other.Close();
                        // Example: with mutex A open, opening mutex B closes A and stores it;
                        // closing B later reopens A, unless dontReturn was true.
                        if (!dontReturn) layer.Returns.Add(other);
                    }
                }
            }
            window.Data = data;
            // Removing from both lists first means a window opened again never appears twice;
            // adding it back puts it at the end as the topmost.
            layer.Returns.Remove(window);
            layer.Opened.Remove(window);
            layer.Opened.Add(window);
            // Open runs even for a window that was already open; CloseWindow passes true here when
            // it restores a returned window.
            window.Open(layer.Node.Transform, false);
        }

        /// <summary>
        /// 关闭窗口。互斥窗口关闭后返回上一个被顶掉的窗口，dontReturnLast 为 true 时不返回并丢掉它
        /// </summary>
        public static void CloseWindow(eUIWindow name, bool dontReturnLast = false)
        {
            WindowInstance window;
            if (!mWindows.TryGetValue(name, out window)) return;
            var layer = GetLayer(window.Layer);
            // Closing a window that is not open does nothing, so Returns is left untouched.
            if (!layer.Opened.Remove(window)) return;
            window.Close();
            // Only a mutex close pops Returns; closing a non-mutex window leaves the return list
            // as it is.
            if (window.Mutex && layer.Returns.Count > 0)
            {
                var last = layer.Returns[layer.Returns.Count - 1];
                layer.Returns.RemoveAt(layer.Returns.Count - 1);
                // The popped window is discarded rather than kept for a later close.
                if (dontReturnLast) return;
                layer.Opened.Add(last);
                last.Open(layer.Node.Transform, true);
            }
        }

        public static void CloseWindows(eUILayer layer)
        {
            var target = GetLayer(layer);
            // Returns is cleared first and Close is called directly instead of CloseWindow, so
            // closing these windows never reopens anything.
            target.Returns.Clear();
            foreach (var window in target.Opened.ToArray())
            {
                target.Opened.Remove(window);
                window.Close();
            }
        }

        public static void ClearReturnWindows(eUILayer layer)
        {
            GetLayer(layer).Returns.Clear();
        }

        /// <summary>
        /// 按注册名创建子视图节点，没有注册的返回 null
        /// </summary>
        public static UINodeContext CreateView(string viewName)
        {
            Type type;
            if (!mViews.TryGetValue(viewName, out type))
            {
                GDebug.LogError("没有注册视图->" + viewName);
                return null;
            }
            var node = BaseContext.Create<UINodeContext>();
            // The node is returned without a parent or activation; that is left to the caller.
            node.CreateView(type);
            return node;
        }
    }
}
