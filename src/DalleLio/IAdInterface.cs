/*
 * Contract for a rewarded video ad service: Init with a unit id, Show for a request, callbacks for
 * ad load and show events, and a timeout check, with the outcome reported to the request as an
 * eWatchVideoResult.
 */
namespace DalleLio
{
    public enum eWatchVideoResult
    {
        None = 0,
        Error,//观看出错
        Complete,//观看完成
        NotComplete,//视频还没有看完不能获得广告奖励
    }

    public enum eWatchVideoStatus
    {
        Load = 0,
        Show,
        Close,
    }

    public interface IWatchVideoRequest
    {
        long AdPosition { get; }
        void OnWatchVideoResult(eWatchVideoResult result);

    }

    public interface IAdInterface
    {
        void Init(string unitid);
        void Show(IWatchVideoRequest request);
        void LoadAdCallback(AdEventData data);
        void ShowAdCallback(AdEventData data);
        bool CheckTimeout();
    }
}
