/*
 * Checks the time tower. It is locked below realm level 5; after ClimbTo(5) the tower window opens
 * and a fight runs in UITowerCombat with Canvas3D. The test also buys a buff with lingshi, sees
 * the fight end back at the tower window, and buys back an entry count. ClimbTo builds the climb
 * script as one cave wait, the Metal toggle, level − 1 Upgrade presses and a closing Xiuwei click.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs J31, J39–J41: the time tower, its fight shown in the scene, and coming back to the tower window.</summary>
    [Collection("server")]
    public class TowerTests
    {
        /// <summary>Lines that take a new role to realm level 5 (the cave's first 灵气 pays four breakthroughs).</summary>
        internal static string[] ClimbTo(int level) => new[] { "wait 10.5", "click Xiuwei", "wait 0.5", "click UIMainMenu/Metal/Toggle", "wait 0.3" }
            .Concat(Enumerable.Repeat(new[] { "click Upgrade", "wait 0.3" }, level - 1).SelectMany(l => l)).Append("click Xiuwei").ToArray();

        [Fact]
        public void J31_J40_J41_TheTowerFightIsShownAndEndsBackAtTheTowerWindow()
        {
            // The first ClickTower comes before the climb, so it can only show the locked notice.
            var output = RoleTests.Play(new[] { "click ClickTower", "wait 0.5", "show" }.Concat(ClimbTo(5)).Concat(new[]
            {
                "wait 0.5", "click ClickTower", "wait 1", "show", "click Start", "wait 3", "show",
                "click Buff1", "wait 0.5", "show", "click Confirm", "wait 0.5", "show", "wait 8", "click AddCount", "wait 0.5", "show",
                "click Confirm", "wait 0.5", "show",
            }).ToArray());
            Assert.Contains("lbContent: 达到炼气5层开启功能", RoleTests.Part(output, "clicked ClickTower"));
            // The two-line marker picks the tower click that directly follows the closing Xiuwei
            // click, so the slice shows the window after the climb.
            var tower = RoleTests.Part(output, "clicked Xiuwei\nclicked ClickTower");
            Assert.Contains("lbRemain: 剩余次数3/3(次数已满)", tower);
            Assert.Contains("lbDesc: 每3秒吸收一次灵气,每次最多停留5分钟", tower);
            var fight = RoleTests.Part(output, "clicked Start");
            Assert.Contains("== UITowerCombat", fight);
            Assert.Contains("lbSceneName: 时空塔", fight);
            // Three seconds into a five-minute stay, the timer reads somewhere in 00:04:5x.
            Assert.Contains("lbRemainTime: 00:04:5", fight);
            Assert.Contains("lbBuffStatus1: 未激活", fight);
            Assert.Contains("== Canvas3D\n  lbName: acc", fight);
            Assert.Contains("Health <hp_bar 0.99>", fight);
            // One bar is full and one is empty; the empty bar is followed by the Metal element
            // icon.
            Assert.Contains("Health <hp_bar 0>\n  Metal <element_1>", fight);
            Assert.Contains("lbContent: 50", fight);
            var cost = RoleTests.Part(output, "clicked Buff1");
            Assert.Contains("== UIAlertCostItem", cost);
            Assert.Contains("lbContent: 攻击提升10%,防御提升10%\n  lbCost: 10", cost);
            var active = RoleTests.Part(output, "clicked Confirm");
            Assert.Contains("lbBuffStatus1: 已激活", active);
            // Buff1 costs 10, leaving 990.
            Assert.Contains("lbLingShi: 990", active);
            // Covers from the last AddCount to the last Confirm. After "wait 8" the fight has
            // ended, the tower window is back with 2 of 3 counts and a refill timer, and the buy
            // prompt is open.
            int last = output.LastIndexOf("clicked AddCount");
            var back = output.Substring(last, output.LastIndexOf("clicked Confirm") - last);
            Assert.DoesNotContain("UITowerCombat", back);
            Assert.DoesNotContain("Canvas3D", back);
            Assert.Contains("lbRemain: 剩余次数2/3(00:59:", back);
            Assert.Contains("lbContent: 是否花费100灵石增加次数", back);
            // Confirming spends 100 (990 → 890) and refills the count to 3/3.
            var bought = LoginTests.After(output, "clicked Confirm");
            Assert.Contains("lbRemain: 剩余次数3/3(次数已满)", bought);
            Assert.Contains("lbLingShi: 890", bought);
        }
    }
}
