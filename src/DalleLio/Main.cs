/*
 * Entry MonoBehaviour that exposes a static Instance, survives scene loads and forwards Unity's
 * Start, update, late update, fixed update and destroy callbacks to GMain. It also holds settings
 * set in the inspector: app id, channel, login server, resource platform, a startup object and an
 * optional platform plugin.
 */
using UnityEngine;

namespace DalleLio
{
    /// <summary>
    /// 启动场景上的入口组件：保存检视面板里的设置，驱动 GMain
    /// </summary>
    public class Main : MonoBehaviour
    {
        public enum eChannel
        {
            InApp,
            TapTap,
        }

        public enum eLoginServer
        {
            Local,
            Test,
            Release,
        }

        public enum eResPlatform
        {
            Android,
            IOS,
            Windows,
        }

        public static Main Instance { get; private set; }

        public int AppId;
        public eChannel Channel;
        public eLoginServer LoginServer;
        public eResPlatform ResPlatform;
        // 启动画面，登录界面显示后销毁
        public GameObject Startup;
        // 平台插件，没有时为 null
        public PlatformPlugin Plugin;

        private void Awake()
        {
            // Set in Awake so other code, such as GScene's coroutines, can reach Instance from
            // Start onward.
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            GMain.Start();
        }

        /// <summary>
        /// F1 opens the GM panel through Gui.OpenWindow, which logs an error if that window was
        /// never registered; GMain.Update runs after that check.
        /// </summary>
        private void Update()
        {
            // GM 面板：按 F1 打开
            if (Input.GetKeyDown(KeyCode.F1)) Gui.OpenWindow(eUIWindow.GMPanel);
            GMain.Update();
        }

        private void LateUpdate()
        {
            GMain.LateUpdate();
        }

        private void FixedUpdate()
        {
            GMain.FixedUpdate();
        }

        private void OnDestroy()
        {
            GMain.Destroy();
        }
    }
}
