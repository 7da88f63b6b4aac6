// A plain stand-in for the phone SDK (TapTap login, anti-addiction, ads), not the SDK: it answers
// each call at once through the listener the game set. Init, permissions and login succeed,
// unless a test has asked for failed logins with --sdk-fail-logins N; the anti-addiction check
// answers 500 (protection on, play allowed); no ad is ever served.
using System;
using DalleLio;
using LitJson;

namespace Player
{
    public class SdkPlugin : AndroidPlugin
    {
        /// <summary>How many of the next logins answer with a failure code.</summary>
        public int FailLogins;

        public override void Init(string json) => InitListener?.Invoke("{\"Code\":0,\"Sign\":\"sdk-" + Guid.NewGuid().ToString("N") + "\"}");
        public override void InitSdkInterface(string json) => InitSdkListener?.Invoke("{}");

        public override void Login(string json)
        {
            int code = FailLogins > 0 ? 1 : 0;
            if (FailLogins > 0) FailLogins--;
            LoginListener?.Invoke("{\"Code\":" + code + "}");
        }

        public override void FcmStart(string account) => FcmListener?.Invoke("500");
        public override void TaptapFcmStart(string appId, string account) => FcmListener?.Invoke("500");

        public override void RequestPermissions(string[] permissions, int requestCode)
        {
            var result = new JsonData();
            result["RequestCode"] = requestCode;
            result["Permissions"] = new JsonData();
            result["Results"] = new JsonData();
            foreach (var p in permissions)
            {
                result["Permissions"].Add(p);
                result["Results"].Add(0);
            }
            RequestPermissionListener?.Invoke(result.ToJson());
        }

        public override void InitAdInterface(string json) => InitAdListener?.Invoke("{}");
        public override void UpdateAdPrivacyConfig(string json) { }
        public override void LoadRewardVideo(string id, string account) => NoAd(LoadAdListener, id);
        public override void ShowRewardVideo(string id, string account) => NoAd(ShowAdListener, id);

        static void NoAd(Action<string> listener, string id) =>
            listener?.Invoke(JsonMapper.ToJson(new AdEventData { Id = id, Status = eAdStatus.OnError, Code = -1 }));
    }
}
