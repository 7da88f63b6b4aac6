/*
 * Window that closes itself once more than 10 s have passed since show. If Data is a DevelopAd, it
 * then reports a reward event with code 0 and the ad's Id through the ad's callback. The timer
 * restarts on every show.
 */
using UnityEngine;

namespace DalleLio
{
    public class UIWatchVideo : UIWindow
    {
        protected double mTimer;

        protected override void OnShow()
        {
            base.OnShow();
            mTimer = 0;
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            mTimer += deltaTime;
            if (mTimer > 10)
            {
                Close();
                DevelopAd info = Data as DevelopAd;
                if (info != null)
                {
                    AdEventData adData = new AdEventData();
                    adData.Id = info.Id;
                    adData.Code = 0;
                    adData.Status = eAdStatus.OnReward;
                    info.ShowAdCallback(adData);
                }
            }
        }
    }
}
