/*
 * Keeps the ad instances and sends watch-video requests from the game to them. OnCreate builds one
 * ad per configured position, using plugin-backed ads when the plugin exists and test ads
 * otherwise, and hooks the plugin's JSON callbacks so they are parsed and routed to the ad with
 * the matching Id. WatchVideo lets only one ad serve at a time, using the current ad's
 * CheckTimeout to decide when a new request may replace it.
 */
#region

using System.Collections.Generic;
using IxneNo.Core;
using LitJson;

#endregion

namespace DalleLio
{
    /// <summary>
    /// Serialized to JSON by LitJson and passed to the plugin's init call, so field names become
    /// the JSON keys.
    /// </summary>
    public class AdInitParams
    {
        public string AppId = "YOUR_APP_ID";
        public string AppName = "荒域";
        public string Slots = "1:YOUR_SLOT_ID";
        public bool DebugEnable = true;
        public bool AdnTest;
        public bool RequestPermissions = true;
    }

    public class AdPrivacyConfig
    {
        public bool CanUseLocation = true;
        public bool CanUsePhoneState = true;
        public bool CanUseWriteExternal = true;
    }

    // 广告管理类
    public class AdModule : BaseModule
    {
        /// <summary>
        /// Maps an ad position from a watch request to an ad id; mAds maps that id to its ad, and
        /// mCurrent is the ad last asked to show.
        /// </summary>
        private readonly Dictionary<long, string> mPositions = new Dictionary<long, string>();
        private readonly Dictionary<string, IAdInterface> mAds = new Dictionary<string, IAdInterface>();
        private IAdInterface mCurrent;

        protected override void OnCreate()
        {
            base.OnCreate();

            mPositions[1] = "1"; //暂时一个id

            var plugin = Main.Instance.Plugin;
            if (plugin == null)
            {
                InitAds<DevelopAd>();
                return;
            }

            // Listeners are set before InitAdInterface so that plugin callbacks reach this module.
            plugin.InitAdListener = InitAdCallback;
            plugin.LoadAdListener = LoadAdCallback;
            plugin.ShowAdListener = ShowAdCallback;

            var p = new AdInitParams();

            plugin.InitAdInterface(JsonMapper.ToJson(p));

            InitAds<GroMoreAd>();
        }
        protected override void OnPlayerLogin(object args)
        {
            UpdatePrivacyConfig();
        }
        /// <summary>
        /// Creates one ad per distinct id across all positions; ids already present in mAds are
        /// kept and not rebuilt.
        /// </summary>
        private void InitAds<T>() where T : AdInterface, new()
        {
            foreach (var kv in mPositions)
            {
                if (!mAds.TryGetValue(kv.Value, out var ad))
                {
                    ad = new T();
                    ad.Init(kv.Value);
                    mAds[kv.Value] = ad;
                }
            }
        }

        protected void InitAdCallback(string data)
        {
        }

        /// <summary>
        /// Callbacks whose Id matches no ad are dropped.
        /// </summary>
        protected void LoadAdCallback(string data)
        {
            var status = JsonMapper.ToObject<AdEventData>(data);
            if (mAds.TryGetValue(status.Id, out var ad)) ad.LoadAdCallback(status);
        }

        protected void ShowAdCallback(string data)
        {
            var status = JsonMapper.ToObject<AdEventData>(data);
            if (mAds.TryGetValue(status.Id, out var ad)) ad.ShowAdCallback(status);
        }

        public void UpdatePrivacyConfig()
        {
            if (Main.Instance.Plugin != null)
            {
                var p = new AdPrivacyConfig();
                Main.Instance.Plugin.UpdateAdPrivacyConfig(JsonMapper.ToJson(p));
            }
        }

        /// <summary>
        ///     播放视频
        /// </summary>
        /// <param name="request"></param>
        public void WatchVideo(IWatchVideoRequest request)
        {
            // A new request is accepted only when no ad is active or the active one has timed out;
            // for example, 10 seconds after a request whose ad is now showing, the player gets the
            // busy notice instead.
            if (mCurrent == null || mCurrent.CheckTimeout())
            {
                // If the id lookup fails, TryGetValue leaves mCurrent null, so a failed request
                // does not block the next one.
                if (mPositions.TryGetValue(request.AdPosition, out var id))
                    if (mAds.TryGetValue(id, out mCurrent))
                        mCurrent.Show(request);
                    else request?.OnWatchVideoResult(eWatchVideoResult.Error);
                else request?.OnWatchVideoResult(eWatchVideoResult.Error);
            }
            else
            {
                GNotice.Show("正在播放广告中");
            }
        }
    }
}
