/*
 * Describes one window: its name, layer, view class and resource, plus the node built for it on
 * first open. Open builds the node only once, then on every call hands it the current Data, moves
 * it last among the layer's children so it draws on top, and activates it. Close only deactivates
 * the node so it can be opened again, and the show and hide events go out as window events.
 */
#region

using System;
using IxneNo.Core;
using UnityEngine;

#endregion

namespace DalleLio
{
    public class WindowInstance
    {
        public object Data;
        public bool Mutex;
        public string ResBundle;
        public string ResName;

        public WindowInstance(eUIWindow name, eUILayer layer, Type type)
        {
            Layer = layer;
            Name = name;
            ClassType = type;
        }

        public eUILayer Layer { get; private set; }
        public eUIWindow Name { get; private set; }
        public Type ClassType { get; private set; }

        public UINodeContext Instance { get; private set; }

        private void OnShow(object view)
        {
            GContext.I.SendEvent(eEvent.View_OnWindowShow, this);
            GDebug.Log($"显示窗口->{Name}");
        }

        public void Open(Transform layer, bool bReturn)
        {
            GDebug.Log(bReturn ? $"返回上一个窗口->{Name}" : $"打开窗口->{Name}");
            // The node and view are built only on the first open; later opens reuse them, with
            // fresh Data each time.
            if (Instance == null)
            {
                Instance = BaseContext.Create<UINodeContext>();
                Instance.AddListener(eEvent.View_OnShow, OnShow);
                Instance.CreateView(ClassType).SetResource(ResName, ResBundle);
                Instance.View.WindowId = (int)Name;
                (Instance.View as IWindow).SetLayer(Layer);
            }

            Instance.View.Data = Data;
            Instance.SetParent(layer);
            Instance.SetAsLastSibling();
            Instance.SetActive();
        }

        public void Close()
        {
            // A window that was never opened sends no hide event.
            if (Instance != null)
            {
                GDebug.Log($"关闭窗口->{Name}");
                GContext.I.SendEvent(eEvent.View_OnWindowHide, this);
                Instance.SetActive(false);
            }
        }
    }
}
