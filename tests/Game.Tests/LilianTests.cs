/*
 * Tests of the Lilian hub and its forest, Huanjing and Ciyuan modes, played through RoleTests.Play
 * on the shared server. The scripts time their waits so that fights, countdowns and relives finish
 * before a show. Because the output is cut at click markers, several checks use LastIndexOf to
 * read only the final state.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs J35–J39: the Lilian hub and its three modes, with their fights, deaths, relives and reward dialogs.</summary>
    [Collection("server")]
    public class LilianTests
    {
        [Fact]
        public void J35_J36_ForestSweepsClearsAStageGoesOnAndDeathSendsHome()
        {
            // One sweep, then Start runs stage 1; the two shows 3 s and 4 s later catch the fight
            // and the result. NextLevel starts stage 2, where the role dies, and the 7 s wait
            // covers the trip home.
            var output = RoleTests.Play("click ClickLilian", "wait 1", "show", "click Saodang", "wait 0.5", "show", "click Button2", "wait 0.3",
                "click Start", "wait 3", "show", "wait 4", "show", "click NextLevel", "wait 3.5", "show", "wait 7", "show");
            var hub = RoleTests.Part(output, "clicked ClickLilian");
            Assert.Contains("== UILilian", hub);
            // A new role has all three attempts and no record, so it starts at stage 1.
            Assert.Contains("lbRemain: 剩余次数3/3(次数已满)", hub);
            Assert.Contains("lbRecord: 历史最高:0关\n  lbCurrent: 当前关卡:1关", hub);
            Assert.Contains("icon <icon_300002>\n    lbNum: 2", hub);
            var sweep = RoleTests.Part(output, "clicked Saodang");
            Assert.Contains("== UIRewardShow\n  lbTitle: 奖励\n  lbContent: 扫荡成功,获得以下奖励", sweep);
            // The sweep pays a reward and uses one attempt, leaving 2 of 3.
            Assert.Contains("lbRemain: 剩余次数2/3", sweep);
            var stage = RoleTests.Part(output, "clicked Start");
            Assert.Contains("== UIYaoShouSenLinCombat", stage);
            Assert.Contains("lbSceneName: 妖兽山脉", stage);
            Assert.Contains("lbLevel: 第1关", stage);
            Assert.Contains("== UIYaoShouShenLinResult", stage);
            Assert.Contains("秒后自动进入下一关", stage);
            var death = RoleTests.Part(output, "clicked NextLevel");
            Assert.Contains("lbLevel: 第2关", death);
            Assert.Contains("== UIAlertDie", death);
            // Only the text from the last hub window on is checked: the record rose to stage 1 and
            // the death did not reset the current stage 2.
            var home = output.Substring(output.LastIndexOf("== UILilian"));
            Assert.Contains("lbRecord: 历史最高:1关\n  lbCurrent: 当前关卡:2关", home);
            Assert.DoesNotContain("UIYaoShouSenLinCombat", home);
        }

        [Fact]
        public void J36_TheForestResultGoesOnByItselfWhenItsCountdownEnds()
        {
            // 11 s after Start, stage 1 and the result countdown have both ended, so stage 2 is
            // already on screen without any click.
            var output = RoleTests.Play("click ClickLilian", "wait 1", "click Start", "wait 11", "show");
            var next = RoleTests.Part(output, "clicked Start");
            Assert.DoesNotContain("UIYaoShouShenLinResult", next);
            Assert.Contains("lbLevel: 第2关", next);
        }

        [Fact]
        public void J37_J39_HuanjingPicksAnOpenDifficultyFightsTheBossAndClaimsDouble()
        {
            // The commands from TowerTests.ClimbTo(5) run first; the wait 6 comes before the hub
            // is opened.
            var output = RoleTests.Play(TowerTests.ClimbTo(5).Concat(new[]
            {
                "wait 6", "click ClickLilian", "wait 1", "click TabHuanjing", "wait 1", "show", "click ClickDifficulty", "wait 1", "show",
                "click UIHuanjingDifficulty/1/HuanjingItem/Click1", "wait 0.5", "click Start", "wait 3", "show", "wait 3", "show",
                "click Button2", "wait 4", "show",
            }).ToArray());
            var tab = RoleTests.Part(output, "clicked TabHuanjing");
            Assert.Contains("lbDifficulty: 炼气期普通", tab);
            Assert.Contains("icon <icon_300001>\n    lbNum: 2", tab);
            var list = RoleTests.Part(output, "clicked ClickDifficulty");
            Assert.Contains("== UIHuanjingDifficulty\n  lbState: 炼气期\n  Click1 [click]", list);
            // The higher realm is listed with only its opening tip and no click button, unlike the
            // open 炼气期 row.
            Assert.Contains("lbState: 筑基期\n  lbTips: 筑基期境界开放", list);
            var boss = RoleTests.Part(output, "clicked Start");
            Assert.Contains("== UIHuanjingCombat", boss);
            Assert.Contains("== UIBossHealthBar\n  lbName: 炼气期幻境守护者", boss);
            Assert.Contains("lbHp: ", boss);
            // The reward dialog reports 100% damage dealt to the boss and offers a choice at a
            // cost of 100.
            Assert.Contains("== UIRewardShow\n  lbTitle: 奖励\n  lbContent: 您在本次挑战中对Boss造成100%伤害,获得以下奖励", boss);
            Assert.Contains("lbCost: 100", boss);
            var home = RoleTests.Part(output, "clicked Button2");
            Assert.Contains("== UILilian", home);
            Assert.Contains("lbDifficulty: 炼气期普通", home);
            Assert.DoesNotContain("UIHuanjingCombat", home);
            // After Button2 the hub shows again with lingshi at 1.1K.
            Assert.Contains("lbLingShi: 1.1K", home);
        }

        [Fact]
        public void J38_CiyuanRefusesClosedAndForeignRealmsThenFightsRelivesAndRewards()
        {
            // 1003 and 1002 are clicked first and both refused. 1001 then starts a fight where the
            // role dies, and ReliveNow skips the relive wait before the boss is beaten.
            var output = RoleTests.Play("click ClickLilian", "wait 1", "click TabCiyuan", "wait 1.5", "show", "click UILilian/1003/CiyuanItem/Start", "wait 0.5",
                "click UILilian/1002/CiyuanItem/Start", "wait 0.8", "show", "click UILilian/1001/CiyuanItem/Start", "wait 5.5", "show",
                "click ReliveNow", "wait 1", "show", "wait 4", "show", "click Button2", "wait 4", "show");
            var list = RoleTests.Part(output, "clicked TabCiyuan");
            // The first realm lists its entry count, the realms allowed in and the time left to
            // stay.
            Assert.Contains("lbName: 1级秘境\n  lbRemain: 可进入人数0/10\n  lbTips_2: 炼气期,筑基期可进入\n  lbTips: 剩余停留时间:", list);
            Assert.Contains("lbName: 3级秘境", list);
            var refused = RoleTests.Part(output, "clicked UILilian/1002/CiyuanItem/Start");
            Assert.Contains("lbContent: 秘境已关闭", refused);   // its stay ended earlier today
            Assert.Contains("lbContent: 当前境界无法进入该秘境", refused);
            var dead = RoleTests.Part(output, "clicked UILilian/1001/CiyuanItem/Start");
            Assert.Contains("== UICiyuanCombat", dead);
            // Death opens the relive alert, with an instant relive costing 10.
            Assert.Contains("== UIAlertRelive\n  lbInfo: 您已被击败,正在复活中", dead);
            Assert.Contains("lbCost: 10", dead);
            Assert.Contains("== UIBossHealthBar\n  lbName: 1级秘境守护兽", dead);
            var relived = RoleTests.Part(output, "clicked ReliveNow");
            Assert.DoesNotContain("UIAlertRelive", relived);
            // The reward text may land in any show after the relive, so everything from the last
            // ReliveNow marker is checked.
            var result = output.Substring(output.LastIndexOf("clicked ReliveNow"));
            Assert.Contains("lbContent: 您击败了1级秘境的守护妖兽,获得以下奖励", result);
            var home = RoleTests.Part(output, "clicked Button2");
            Assert.Contains("== UILilian", home);
            Assert.Contains("lbName: 1级秘境", home);
            Assert.DoesNotContain("UICiyuanCombat", home);
        }
    }
}
