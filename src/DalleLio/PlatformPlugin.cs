/*
 * Abstract bridge to a platform SDK: requests go out through the abstract methods, and results
 * come back through the matching Action<string> fields as JSON strings. Callers assign a listener
 * before the matching call. Each platform subclass implements every method; Main holds the
 * instance, which may be null.
 */
using System;

namespace DalleLio
{
    /// <summary>
    /// 平台插件(SDK)接口：调用以 JSON 字符串传参，结果通过各 Listener 回调 JSON 字符串
    /// </summary>
    public abstract class PlatformPlugin
    {
        /// <summary>
        /// Plain delegate fields: assigning with = replaces the earlier listener, += chains
        /// another.
        /// </summary>
        public Action<string> InitListener;
        public Action<string> InitSdkListener;
        public Action<string> LoginListener;
        public Action<string> FcmListener;
        public Action<string> RequestPermissionListener;
        public Action<string> InitAdListener;
        public Action<string> LoadAdListener;
        public Action<string> ShowAdListener;

        public abstract void Init(string json);
        public abstract void InitSdkInterface(string json);
        public abstract void Login(string json);
        public abstract void FcmStart(string account);
        public abstract void RequestPermissions(string[] permissions, int requestCode);
        public abstract void InitAdInterface(string json);
        public abstract void UpdateAdPrivacyConfig(string json);
        public abstract void ShowRewardVideo(string id, string account);
        public abstract void LoadRewardVideo(string id, string account);
    }
}
