/*
 * Plays realm breakthrough, gongfa upgrade and the combat skills list through a fresh role and
 * checks the printed screens. Each test runs one player session through RoleTests.Play and cuts
 * its output into the screen after a given click with RoleTests.Part, or with LoginTests.After.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs J17–J19: realm breakthrough and its settings, gongfa upgrade, combat skills list.</summary>
    [Collection("server")]
    public class RealmTests
    {
        [Fact]
        public void J17_BreakthroughNeedsTheSelectedRootsExpThenRaisesTheRealm()
        {
            // The ten-and-a-half-second wait gives time for the metal qi needed by the
            // breakthrough before the second Upgrade.
            var output = RoleTests.Play("click Xiuwei", "wait 0.5", "click ToggleUseItem", "click Upgrade", "wait 0.3", "click UIMainMenu/Wood/Toggle", "wait 0.3", "show",
                "click UIMainMenu/Metal/Toggle", "wait 10.5", "show", "click Upgrade", "wait 0.5", "show");
            // The section after the wood toggle shows the refusals from the first Upgrade and the
            // wood root still off, since the role lacks that root.
            var refused = RoleTests.Part(output, "clicked UIMainMenu/Wood/Toggle");
            Assert.Contains("lbContent: 灵气不足", refused);
            Assert.Contains("lbContent: 尚未拥有该灵根", refused);
            Assert.Contains("Toggle (off) [click]\n  lbName: 木灵根(成功率+10%)", refused);
            Assert.Contains("lbUpgradeRate: 突破成功率:55%", refused);
            var ready = RoleTests.Part(output, "clicked UIMainMenu/Metal/Toggle");
            // With the metal root chosen, 100 metal qi covers a cost of 10.
            Assert.Contains("Toggle (on) [click]\n  lbName: 金灵根(成功率+10%)\n  lbCost: 金灵气:100/10", ready);
            // The success rate goes from 55% to 65%, the 10 points shown beside the metal root.
            Assert.Contains("ToggleUseItem (on) [click]\n  lbCostItem: 破境丹:5/1\n  lbUpgradeRate: 突破成功率:65%", ready);
            var done = LoginTests.After(output, "clicked Upgrade");
            Assert.Contains("lbContent: 突破成功", done);
            Assert.Contains("lbCurLevel: 当前境界:炼气2层\n  lbNextLevel: 下一境界:炼气3层", done);
            // The breakthrough took its costs: metal qi 100 to 90 and pills 5 to 4.
            Assert.Contains("lbCost: 金灵气:90/10", done);
            Assert.Contains("lbCostItem: 破境丹:4/1", done);
            Assert.Contains("lbStateName: 炼气2层", done);
        }

        [Fact]
        public void J18_GongfaUpgradesWhenItsExpIsEnough()
        {
            // The first Upgrade runs with no qi and is refused; after a ten-second wait the second
            // one succeeds.
            var output = RoleTests.Play("click Skill", "wait 0.5", "click Gongfa", "wait 0.5", "click Upgrade", "wait 0.3", "show",
                "wait 10", "click Upgrade", "wait 0.5", "show");
            // Part takes the first Upgrade click, the refused one.
            var before = RoleTests.Part(output, "clicked Upgrade");
            Assert.Contains("lbContent: 灵气不足", before);
            Assert.Contains("lbName: 金刚诀(Lv.1)\n  lbExpName: 金灵气\n  lbExp: 0%", before);
            // The gongfa list shows only the metal gongfa, not the wood one.
            Assert.DoesNotContain("青木诀", before);
            var after = LoginTests.After(output, "clicked Upgrade");
            Assert.Contains("lbName: 金刚诀(Lv.2)", after);
            Assert.Contains("lbNeedExp: 升级需要金灵气:200\n  lbDesc: 修炼金灵气,每级提升金属性攻击4", after);
            Assert.Contains("lbContent: 战力+", after);
        }

        [Fact]
        public void J19_CombatSkillsShowTheirLevelOrWhatActivatesThem()
        {
            var output = RoleTests.Play("click Skill", "wait 0.5", "click Zhanji", "wait 0.5", "show");
            var list = RoleTests.Part(output, "clicked Zhanji");
            // Ends with a following Icon so the match covers the whole entry for skill 201, with
            // nothing between its fields.
            Assert.Contains("Icon <skill_201>\n  lbName: 剑气斩(Lv.1)(战力5)\n  lbExp: 熟练度:0/50\n  lbDesc: 挥出一道剑气,造成20点伤害,冷却5秒\n  Icon", list);
            // A skill not yet activated shows level 0, its activation condition where the exp
            // would be, and the root it needs.
            Assert.Contains("lbName: 回春术(Lv.0)\n  lbExp: 激活条件:炼气3层\n  lbDesc: 恢复20点生命,冷却5秒\n  lbTips: 需要木灵根", list);
            Assert.DoesNotContain("金刚诀", list);
        }
    }
}
