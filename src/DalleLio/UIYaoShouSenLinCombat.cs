/*
 * Combat window for YaoShouSenLin showing the current level number, read from YaoShouSenLinModule
 * on show and on each S2CYaoShouSenLinInfo event. A challenge result event opens the result window
 * with the event data, and hiding this window closes that result window too.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;

namespace DalleLio
{
    public class UIYaoShouSenLinCombat : UIWindow
    {
        protected override void OnCreate()
        {
            Node.AddComponent<UIWindowTop>();
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CYaoShouChallengeResult, S2CYaoShouChallengeResult);
            AddPlayerEventHandler(eEvent.S2CYaoShouSenLinInfo, S2CYaoShouSenLinInfo);
        }

        protected override void OnShow()
        {
            UpdateLevel(LocalPlayer.AddComponent<YaoShouSenLinModule>().CurLevel);
        }

        protected override void OnHide()
        {
            Gui.CloseWindow(eUIWindow.YaoShouShenLinResult);
        }

        protected void S2CYaoShouChallengeResult(object args)
        {
            Gui.OpenWindow(eUIWindow.YaoShouShenLinResult, args);
        }

        protected void S2CYaoShouSenLinInfo(object args)
        {
            UpdateLevel(LocalPlayer.AddComponent<YaoShouSenLinModule>().CurLevel);
        }

        protected void UpdateLevel( long level )
        {
            Text lbLevel = GetVariable<Text>("lbLevel");
            if (lbLevel) {
                lbLevel.text = string.Format("第{0}关", level);
            }
        }
    }
}
