namespace DalleLio
{
    /// <summary>
    /// Bridge to the phone SDK on Android. The SDK's native side is the host's and is not here: a
    /// plain stand-in of it (stubs/) derives from this class and answers through the listeners.
    /// </summary>
    public abstract class AndroidPlugin : PlatformPlugin
    {
        /// <summary>
        /// TapTap 防沉迷认证，结果通过 FcmListener 回调
        /// </summary>
        public abstract void TaptapFcmStart(string appId, string account);
    }
}
