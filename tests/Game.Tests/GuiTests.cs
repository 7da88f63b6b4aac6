/*
 * Starts the real game in the test process and steps its frames by hand, then checks which windows
 * each UI layer shows. StartedGame is built once and shared by every test in GuiTests, so a test
 * must leave the layers as it found them.
 */
using System;
using System.IO;
using System.Linq;
using DalleLio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game started in this process through Main, as the player does it.</summary>
    public class StartedGame
    {
        public StartedGame()
        {
            // The data path is set before Main is added, so the game reads and writes a fresh
            // directory.
            Application.persistentDataPath = PlayerRun.NewDataDir();
            var main = new GameObject("Main").AddComponent<Main>();
            main.Channel = Main.eChannel.InApp;
            main.LoginServer = Main.eLoginServer.Local;
            main.ResPlatform = Main.eResPlatform.Windows;
            // Startup counts as done once the privacy agreement is open and Popup3 shows an
            // instance.
            Frames(() => Gui.IsWindowOpened(eUIWindow.PrivacyAgreement) && Shown(eUILayer.Popup3).Length > 0);
        }

        public void Frames(Func<bool> until, int max = 300)
        {
            // Runs at most max frames of 1/30 s each (300 frames is 10 s of game time); the final
            // assert fails the test if the condition still does not hold.
            for (int i = 0; i < max && !until(); i++) PlayerLoop.Frame(1 / 30f);
            Assert.True(until());
        }

        /// <summary>The prefab instances shown on a layer, bottom first.</summary>
        public string[] Shown(eUILayer layer)
        {
            var t = Gui.GetLayer(layer).Node.Transform;
            // Each child of the layer node holds one window; its first child's name is the prefab
            // instance, and holders that are hidden or empty are skipped.
            return Enumerable.Range(0, t.childCount).Select(t.GetChild)
                .Where(w => w.gameObject.activeInHierarchy && w.childCount > 0)
                .Select(w => w.GetChild(0).name).ToArray();
        }
    }

    public class GuiTests : IClassFixture<StartedGame>
    {
        readonly StartedGame mGame;

        public GuiTests(StartedGame game) { mGame = game; }

        [Fact]
        public void MutexWindowsReplaceEachOtherAndReturnOnClose()
        {
            Gui.OpenWindow(eUIWindow.Login);
            mGame.Frames(() => mGame.Shown(eUILayer.Main).SequenceEqual(new[] { "UILogin" }));
            Gui.OpenWindow(eUIWindow.Announcement);
            mGame.Frames(() => mGame.Shown(eUILayer.Popup1).Contains("UIAnnouncement"));

            // CreateRole shares the Main layer and is mutex: Login closes, Announcement (Popup1) stays.
            Gui.OpenWindow(eUIWindow.CreateRole);
            mGame.Frames(() => mGame.Shown(eUILayer.Main).SequenceEqual(new[] { "UICreateRole" }));
            Assert.False(Gui.IsWindowOpened(eUIWindow.Login));
            Assert.True(Gui.IsWindowOpened(eUIWindow.Announcement));

            Gui.CloseWindow(eUIWindow.CreateRole);
            mGame.Frames(() => mGame.Shown(eUILayer.Main).SequenceEqual(new[] { "UILogin" }));
            Assert.True(Gui.IsWindowOpened(eUIWindow.Login));

            Gui.OpenWindow(eUIWindow.CreateRole);
            // Closing with true also drops the window it replaced, so Login does not come back and
            // the Main layer ends empty.
            Gui.CloseWindow(eUIWindow.CreateRole, true);
            mGame.Frames(() => mGame.Shown(eUILayer.Main).Length == 0);
            Assert.False(Gui.IsWindowOpened(eUIWindow.Login));

            Gui.OpenWindow(eUIWindow.Login);
            // Opened with true as the third argument, CreateRole also leaves Main empty on close:
            // Login does not return.
            Gui.OpenWindow(eUIWindow.CreateRole, null, true);
            Gui.CloseWindow(eUIWindow.CreateRole);
            mGame.Frames(() => mGame.Shown(eUILayer.Main).Length == 0);

            // Closing Popup1 removes the Announcement left open above, so the shared game starts
            // the next test clean.
            Gui.CloseWindows(eUILayer.Popup1);
            mGame.Frames(() => mGame.Shown(eUILayer.Popup1).Length == 0);
        }
    }
}
