/*
 * Wraps a rewarded-video ad so one watch request moves through load, show and close, whether the
 * ad comes from the native plugin or from an in-game test window. Show records the request and
 * either loads or shows depending on the last load status; the plugin then answers through
 * LoadAdCallback and ShowAdCallback, which drive ShowAd, OnAdShow, OnAdReward, OnAdError and
 * OnAdClose. The request is answered at most once: every path that reports a result sets Request
 * to null, and the callbacks act only while a request is pending. CheckTimeout lets the owner
 * judge when the ad may serve a new request.
 */
#region

using IxneNo.Core;

#endregion

namespace DalleLio
{
    /// <summary>
    /// Status strings reported by the plugin callbacks; they are compared by value against the
    /// status fields below.
    /// </summary>
    public class eAdStatus
    {
        public static readonly string None = "";
        public static readonly string OnLoad = "OnLoad";
        public static readonly string OnShow = "OnShow";
        public static readonly string OnError = "OnError";
        public static readonly string OnComplete = "OnComplete";
        public static readonly string OnClick = "OnClick";
        public static readonly string OnClose = "OnClose";
        public static readonly string OnSkip = "OnSkip";
        public static readonly string OnReward = "OnReward";
        public static readonly string OnShowBeforeLoad = "OnShowBeforeLoad";
    }

    /// <summary>
    /// Callback payload deserialized from plugin JSON; Id selects the ad, Status holds one of the
    /// eAdStatus values, and Code is shown to the player on errors.
    /// </summary>
    public class AdEventData
    {
        public string Id;
        public string Status;
        public int Code;
    }

    public class GroMoreAd : AdInterface
    {
        /// <summary>
        /// Both statuses are cleared before showing, so the next Show falls into the None branch
        /// and loads a fresh ad.
        /// </summary>
        protected override void ShowAd()
        {
            mLoadStatus = eAdStatus.None;
            mShowStatus = eAdStatus.None;
            Main.Instance.Plugin.ShowRewardVideo(Id, mPlayer.Account);
        }

        protected override void LoadAd()
        {
            // Marking OnLoad makes a second Show during loading do nothing, because Show acts only
            // on OnComplete, None or OnError; the pending load callback then shows the ad for the
            // newer request.
            mLoadStatus = eAdStatus.OnLoad;
            Main.Instance.Plugin.LoadRewardVideo(Id, mPlayer.Account);
        }
    }

    /// <summary>
    /// Ad used when there is no plugin: loading skips straight to showing, which opens the
    /// watch-video window with this ad as its data.
    /// </summary>
    public class DevelopAd : AdInterface
    {
        protected override void ShowAd()
        {
            mLoadStatus = eAdStatus.None;
            mShowStatus = eAdStatus.None;
            Gui.OpenWindow(eUIWindow.WatchVideo, this);
        }

        protected override void LoadAd()
        {
            ShowAd();
        }
    }

    public class AdInterface : IAdInterface
    {
        protected string mLoadStatus;
        protected PlayerContext mPlayer => GApp.Player;
        protected string mShowStatus;

        // 播放广告请求
        public IWatchVideoRequest Request { get; private set; }

        // 广告状态
        public eWatchVideoStatus Status { get; private set; }

        // 广告ID
        public string Id { get; private set; }

        // 关闭的时间
        public long CloseTime { get; private set; }

        // 发起请求的时间
        public long RequestTime { get; private set; }

        /// <summary>
        /// Close allows reuse 1 second after closing, Load gives up after 15 seconds, and any other
        /// state after 60; for example an ad still in Load 20 seconds after the request counts as
        /// timed out.
        /// </summary>
        public bool CheckTimeout()
        {
            if (Status == eWatchVideoStatus.Close) return TimeHelper.SecondsSince(CloseTime) > 1;

            if (Status == eWatchVideoStatus.Load) return TimeHelper.SecondsSince(RequestTime) > 15;

            return TimeHelper.SecondsSince(RequestTime) > 60;
        }

        /// <summary>
        /// Reports the error and drops the request only if one is pending, then marks the ad closed
        /// in either case so CheckTimeout frees it after a second.
        /// </summary>
        protected void OnAdError(AdEventData data)
        {
            if (Request != null)
            {
                GNotice.Show(string.Format("广告异常,请稍后再试,错误码={0}", data.Code));
                Request.OnWatchVideoResult(eWatchVideoResult.Error);
                Request = null;
            }

            OnAdClose(data);
        }

        protected void OnAdShow(AdEventData data)
        {
            Status = eWatchVideoStatus.Show;
        }

        protected void OnAdClose(AdEventData data)
        {
            CloseTime = TimeHelper.Now;
            Status = eWatchVideoStatus.Close;
        }

        /// <summary>
        /// Reports a completed watch once, then goes through the same close path as errors.
        /// </summary>
        protected void OnAdReward(AdEventData data)
        {
            if (Request != null)
            {
                Request.OnWatchVideoResult(eWatchVideoResult.Complete);
                Request = null;
            }

            OnAdClose(data);
        }

        public void Init(string id)
        {
            Id = id;
            mLoadStatus = eAdStatus.None;
            mShowStatus = eAdStatus.None;
        }

        /// <summary>
        /// If a load is already running (OnLoad), nothing else happens here; setting Request is
        /// enough, because LoadAdCallback shows the ad once loading finishes.
        /// </summary>
        public void Show(IWatchVideoRequest request)
        {
            Request = request;
            RequestTime = TimeHelper.Now;

            if (mLoadStatus == eAdStatus.OnComplete)
            {
                Status = eWatchVideoStatus.Load;
                ShowAd();
            }
            else if (mLoadStatus == eAdStatus.None || mLoadStatus == eAdStatus.OnError)
            {
                Status = eWatchVideoStatus.Load;
                LoadAd();
            }
        }

        protected virtual void LoadAd()
        {
        }

        protected virtual void ShowAd()
        {
        }

        /// <summary>
        /// The load status is stored even with no pending request, so a finished preload leaves
        /// OnComplete and the next Show can display at once.
        /// </summary>
        public void LoadAdCallback(AdEventData data)
        {
            mLoadStatus = data.Status;
            if (Request != null)
            {
                // Any load result other than OnComplete, including OnLoad, is treated as a failure
                // for the pending request.
                if (mLoadStatus == eAdStatus.OnComplete)
                    ShowAd();
                else
                    OnAdError(data);
            }
        }

        /// <summary>
        /// OnShowBeforeLoad restarts loading, and the load callback then shows the ad; OnClick,
        /// OnSkip and OnComplete are only recorded.
        /// </summary>
        public void ShowAdCallback(AdEventData data)
        {
            mShowStatus = data.Status;

            if (Request != null)
            {
                if (mShowStatus == eAdStatus.OnError)
                    OnAdError(data);
                else if (mShowStatus == eAdStatus.OnShowBeforeLoad)
                    LoadAd();
                else if (mShowStatus == eAdStatus.OnShow)
                    OnAdShow(data);
                else if (mShowStatus == eAdStatus.OnReward)
                    OnAdReward(data);
                else if (mShowStatus == eAdStatus.OnClose) OnAdClose(data);
            }
        }
    }
}
