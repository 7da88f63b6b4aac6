/*
 * Manages the single display hero of the home scene. On entering, it closes the BossHealthBar,
 * AlertRelive and RewardShow windows. Once the scene is ready, it spawns a hero model at the
 * origin that matches the local player's sex. On exit, it recycles that model.
 */
using UnityEngine;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class HomeSceneController : SceneController
    {
        protected override void OnPlayerEnterScene()
        {
            Gui.CloseWindow(eUIWindow.BossHealthBar, false);
            Gui.CloseWindow(eUIWindow.AlertRelive, false);
            Gui.CloseWindow(eUIWindow.RewardShow, false);
        }

        protected override void OnPlayerSceneReady()
        {
            var sex = LocalPlayer.Sex;
            // The null check stops a repeated ready notification from spawning a second hero. For
            // example, with sex 1 the view loads "Role-001" from "Role/Role-001".
            if (mHero == null)
            {
                mHero = BaseContext.Create<NodeContext>();
                mHero.CreateView<HomeSceneRoleView>();
                mHero.SetPosition(Vector3.zero);
                mHero.SetRotation(Quaternion.identity);
                mHero.View.SetResource("Role-00" + sex, "Role/Role-00" + sex);
                mHero.SetActive(true);
            }
        }

        protected override void OnPlayerExitScene()
        {
            DestroyHero();
        }

        protected void DestroyHero()
        {
            if (mHero != null)
            {
                mHero.Recycle();
                // Clearing the field lets the next scene-ready call build a fresh hero, and it
                // makes repeated exits harmless.
                mHero = null;
            }
        }

        private NodeContext mHero;
    }
}
