/*
 * Builds prompt data for three fixed situations and hands it to Gui.OpenWindow, each under its own
 * window id. One is a shortage prompt whose confirm opens the collect window, one is a full-exp
 * notice with only a confirm label, and one is a quit prompt whose confirm ends the application.
 * Each call creates a fresh AlertData, so handlers never carry state from one alert to the next.
 */
using IxneNo.Core;

namespace DalleLio
{
    public class AlertUtil
    {
        public static void AlertNotEnoughLingshi()
        {
            AlertData alert = new AlertData();
            alert.Title = "提示";
            alert.Content = "灵石不足，是否前往采集";
            alert.CancelLabel = "取消";
            alert.ConfirmLabel = "确认";
            alert.ConfirmHandler = () =>
            {
                Gui.OpenWindow(eUIWindow.CollectLS, null, false);
            };
            Gui.OpenWindow(eUIWindow.AlertCollectLS, alert, false);
        }
        public static void AlertExpFull()
        {
            AlertData alert = new AlertData();
            alert.Title = "提示";
            alert.Content = "灵气已满,请前往突破境界或升级功法,否则无法继续吸收灵气";
            alert.ConfirmLabel = "确认";
            Gui.OpenWindow(eUIWindow.AlertExpFull, alert, false);
        }
        public static void AlertQuitGame(string content)
        {
            AlertData alert = new AlertData();
            alert.Title = "提示";
            alert.Content = content;
            alert.ConfirmLabel = "确认";
            alert.ConfirmHandler = () =>
            {
                UnityEngine.Application.Quit();
            };
            Gui.OpenWindow(eUIWindow.AlertQuitGame, alert, false);
        }
    }
}
