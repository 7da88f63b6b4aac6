/*
 * Tests that play the game through a typed command script, sharing the server started by the
 * "server" collection. Each test builds a list of click, type, wait and show commands, runs it
 * with PlayerRun in a data directory and gets one output text back. In that text each shown window
 * starts with "== Name" and lists its widgets on indented lines. RoleTests.Part and
 * LoginTests.After cut the text at a "clicked …" marker, so each assertion only looks at what was
 * shown after that click.
 */
using System.Linq;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs J26–J29: offline reward, cave, collecting lingshi, the development ad.</summary>
    [Collection("server")]
    public class CaveTests
    {
        /// <summary>
        /// Logs in and enters the game without typing a name, so it only works for an account whose
        /// role an earlier run already created; the 3 s wait lets the home screen finish loading
        /// before the next command.
        /// </summary>
        static string[] Enter(string account) => LoginTests.Login(account).Concat(new[] { "click EnterGame", "wait 3" }).ToArray();

        [Fact]
        public void J26_ComingBackAfterAWhileShowsTheOfflineReward()
        {
            var (data, account) = LoginTests.NewPlayer();
            PlayerRun.Run(data, LoginTests.CreateRole(account));
            // Real time has to pass between the two runs for the server to count an offline gap,
            // so this is a thread sleep and not a script wait; 11 s keeps the alert's time under a
            // minute, hence "00:00:".
            Thread.Sleep(11000);
            var output = PlayerRun.Run(data, Enter(account).Concat(new[] { "show", "click Xiuwei", "wait 0.5", "show" }).ToArray());
            Assert.Contains("== UIAlert\n  lbTitle: 离线奖励\n  lbContent: 离线时间:00:00:", output);
            // The amount is taken from the alert and looked for again after Xiuwei: if the alert
            // says 获得灵气:110, lbCost must read 金灵气:110/10, which shows the reward was credited to
            // metal 灵气.
            var gain = System.Text.RegularExpressions.Regex.Match(output, "获得灵气:(\\d+)").Groups[1].Value;
            Assert.Contains("lbCost: 金灵气:" + gain + "/10", RoleTests.Part(output, "clicked Xiuwei"));
        }

        [Fact]
        public void J27_CaveTogglesRootsAndUpgradesUntilTheLingshiRunsShort()
        {
            var (data, account) = LoginTests.NewPlayer();
            // The first Upgrade succeeds and the second is refused for lingshi; Confirm on that
            // refusal opens the collect window. The final Metal click is checked in the next run.
            var output = PlayerRun.Run(data, LoginTests.CreateRole(account).Concat(new[]
            {
                "click ClickCave", "wait 1", "show", "click UICave/Wood/Toggle", "wait 0.5", "show",
                "click Upgrade", "wait 0.5", "click Upgrade", "wait 0.5", "show", "click Confirm", "wait 0.5", "show",
                "click CloseWindow", "click UICave/Metal/Toggle", "wait 0.3",
            }).ToArray());
            var cave = RoleTests.Part(output, "clicked ClickCave");
            Assert.Contains("lbLevel: 1级洞府\n  lbExp: 灵力吸收效率:每隔10秒钟吸收灵力100\n  Toggle (on) [click]\n    lblMetal: 金灵气\n  Toggle (off) [click]\n    lblWood: 木灵气\n  lbTips: 需要木灵根", cave);
            // 1000 lingshi held against 400 needed; after one upgrade 1000 − 400 = 600 remain
            // against 800 for the next level, which is why the second Upgrade is refused.
            Assert.Contains("lbNeedItem: 需要材料:灵石1000/400", cave);
            var refused = RoleTests.Part(output, "clicked UICave/Wood/Toggle");
            Assert.Contains("lbContent: 需要木灵根", refused);
            Assert.Contains("Toggle (off) [click]\n    lblWood", refused);
            // The marker covers both clicks, so this part starts at the first Upgrade and includes
            // both results.
            var upgraded = RoleTests.Part(output, "clicked Upgrade\nclicked Upgrade");
            Assert.Contains("lbContent: 洞府升级成功", upgraded);
            Assert.Contains("== UIAlert\n  lbTitle: 提示\n  lbContent: 灵石不足，是否前往采集", upgraded);
            Assert.Contains("lbLevel: 2级洞府\n  lbExp: 灵力吸收效率:每隔10秒钟吸收灵力200", upgraded);
            Assert.Contains("lbNeedItem: 需要材料:灵石600/800", upgraded);
            Assert.Contains("== UICollectLS", RoleTests.Part(output, "clicked Confirm"));

            // A second run in the same data directory: the level-2 cave and the Metal toggle
            // turned off by the last click of the first run were both kept.
            var again = PlayerRun.Run(data, Enter(account).Concat(new[] { "click ClickCave", "wait 1", "show" }).ToArray());
            Assert.Contains("lbLevel: 2级洞府", again);
            Assert.Contains("Toggle (off) [click]\n    lblMetal: 金灵气", again);
        }

        [Fact]
        public void J28_CollectingAddsLingshiThenCoolsDown()
        {
            // The second Collect1 comes half a second after the first, so it falls inside the
            // cooldown.
            var output = RoleTests.Play("click ClickCollectLS", "wait 0.5", "show", "click Collect1", "wait 0.5", "show", "click Collect1", "wait 0.5", "show");
            Assert.Contains("lbTips: 剩余次数:10", RoleTests.Part(output, "clicked ClickCollectLS"));
            var collected = RoleTests.Part(output, "clicked Collect1");
            Assert.Contains("lbContent: 采集成功", collected);
            // After one collection 9 uses remain and a cooldown under a minute starts. Lingshi
            // goes from the starting 1000 to 1.1K, shown in thousands.
            Assert.Contains("lbTips: 剩余次数:9<color=#9FD2E3>(00:00:5", collected);
            Assert.Contains("lbLingShi: 1.1K", collected);
            // After starts at the last marker, so this checks the second Collect1 only.
            Assert.Contains("lbContent: 冷却中", LoginTests.After(output, "clicked Collect1"));
        }

        [Fact]
        public void J29_TheAdCollectPlaysTheVideoThenPays()
        {
            // Collect2 opens the video window; after 10.5 s more the video has ended, and the
            // following Collect1 part no longer shows it.
            var output = RoleTests.Play("click ClickCollectLS", "wait 0.5", "click Collect2", "wait 1", "show", "wait 10.5", "click Collect1", "wait 0.5", "show");
            var video = RoleTests.Part(output, "clicked Collect2");
            Assert.Contains("== UIWatchVideo\n  lbVideo: 广告播放中", video);
            // While the video plays the count is still 10: it drops to 9 only after the video,
            // with the same 1.1K lingshi as a plain collection.
            Assert.Contains("lbTips: 剩余次数:10", video);
            var paid = RoleTests.Part(output, "clicked Collect1");
            Assert.DoesNotContain("UIWatchVideo", paid);
            Assert.Contains("lbContent: 采集成功", paid);
            Assert.Contains("lbTips: 剩余次数:9", paid);
            Assert.Contains("lbLingShi: 1.1K", paid);
        }
    }
}
