/*
 * Drives a running client through scripted lines with RoleTests.Play and checks the window dumps
 * printed by each "show" line. Each test cuts the output at a "clicked X" marker with
 * RoleTests.Part or LoginTests.After, then asserts on what the script showed after that click. The
 * "wait" lines between clicks let a reply arrive before the next "show". The "server" collection
 * keeps these tests from running in parallel with the other tests in that xUnit collection.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs J30, J32–J34: mail, tasks, shop and ranking.</summary>
    [Collection("server")]
    public class SocialTests
    {
        [Fact]
        public void J30_MailIsReadClaimedAndDeleted()
        {
            // Reads the welcome mail and claims it with Btn2. It then opens the notice mail,
            // closes its window and presses Btn1 on the list.
            var output = RoleTests.Play("click ClickMail", "wait 1", "show", "click UIMail/welcome/MailItem", "wait 0.5", "show",
                "click Btn2", "wait 0.5", "show", "click UIMail/notice/MailItem", "wait 0.5", "click CloseWindow", "wait 0.5", "click Btn1", "wait 0.5", "show");
            var list = RoleTests.Part(output, "clicked ClickMail");
            // Only the welcome row carries the attachment icon. The two trailing spaces in the
            // next pattern pin that the notice row ends right after Icon3, with no attachment.
            Assert.Contains("Icon1 <mail_unread>\n    lbTitle: 欢迎来到修仙世界\n    Icon2 <attachment>\n    Icon3 <new>", list);
            Assert.Contains("Icon1 <mail_unread>\n    lbTitle: 开服公告\n    Icon3 <new>\n  ", list);
            var info = RoleTests.Part(output, "clicked UIMail/welcome/MailItem");
            Assert.Contains("== UIMailInfo\n  lbTitle: 欢迎来到修仙世界\n  lbContent: 道友初入仙途,略备薄礼,望早日得道。", info);
            Assert.Contains("icon <icon_300001>\n    lbNum: 10", info);
            // After Btn2 the info window is gone and the attachment is credited, with LingShi
            // reading 1.5K. The claimed mail leaves the list while the notice stays.
            var claimed = RoleTests.Part(output, "clicked Btn2");
            Assert.DoesNotContain("UIMailInfo", claimed);
            Assert.Contains("lbLingShi: 1.5K", claimed);
            Assert.DoesNotContain("欢迎来到修仙世界", claimed);
            Assert.Contains("lbTitle: 开服公告", claimed);
            // Btn1 is pressed after the notice was read, and the list shows neither mail title
            // afterwards.
            var deleted = RoleTests.Part(output, "clicked Btn1");
            Assert.DoesNotContain("欢迎来到修仙世界", deleted);
            Assert.DoesNotContain("开服公告", deleted);
        }

        [Fact]
        public void J30_AttachmentCellsShowAfterUnusedAssetsWereUnloaded()
        {
            // The opening "wait 10" lets time pass before the mail window opens. The welcome mail
            // is then opened, closed and opened again, so its attachment cell is built more than
            // once.
            var output = RoleTests.Play("wait 10", "click ClickMail", "wait 1", "click UIMail/notice/MailItem", "wait 0.5", "click CloseWindow", "wait 0.5",
                "click UIMail/welcome/MailItem", "wait 0.5", "show", "click CloseWindow", "wait 0.5", "show", "click UIMail/welcome/MailItem", "wait 0.5", "click Btn2", "wait 0.5", "show");
            // The first slice after opening the welcome mail must still show the attachment icon
            // with count 10.
            Assert.Contains("icon <icon_300001>\n    lbNum: 10", RoleTests.Part(output, "clicked UIMail/welcome/MailItem"));
            // Read, the welcome mail's attachment is still unclaimed (status 2): it keeps its dot and can be claimed.
            Assert.Contains("lblClickMail: 邮件\n    Dot: 1 <reddot>", LoginTests.After(output, "clicked CloseWindow").Split("clicked UIMail")[0]);
            // The last Btn2 still pays out and removes the mail, as in the plain read-and-claim
            // test.
            var claimed = LoginTests.After(output, "clicked Btn2");
            Assert.Contains("lbLingShi: 1.5K", claimed);
            Assert.DoesNotContain("欢迎来到修仙世界", claimed);
        }

        [Fact]
        public void J32_AFinishedTaskIsClaimedOnceAndAnUnfinishedOneSendsNothing()
        {
            // Task 1002 is pressed while unfinished, and 1001 is pressed twice. Only the first
            // press on 1001 should pay, so LingShi stays at 1.1K from that claim through the Task2
            // tab.
            var output = RoleTests.Play("click ClickWanbaolou", "wait 1", "show", "click UIWanbaolou/1002/TaskItem/Button", "wait 0.5",
                "click UIWanbaolou/1001/TaskItem/Button", "wait 0.5", "show", "click UIWanbaolou/1001/TaskItem/Button", "wait 0.5", "click Task2", "wait 1", "show");
            var tasks = RoleTests.Part(output, "clicked ClickWanbaolou");
            // A finished task shows a yellow button with the claim label and a reward cell of
            // icon_201 ×100. An unfinished task gets the gray button.
            Assert.Contains("lbTask: 境界达到炼气1层\n  Item128 [click]\n    bg <pinzhi_01>\n    icon <icon_201>\n    lbNum: 100\n  Button <btn_yellow> [click]\n    lbButton: 可领取", tasks);
            Assert.Contains("lbTask: 境界达到炼气3层", tasks);
            Assert.Contains("Button <btn_gray> [click]\n    lbButton: 未完成", tasks);
            var claimed = RoleTests.Part(output, "clicked UIWanbaolou/1001/TaskItem/Button");
            Assert.Contains("lbContent: 领取成功", claimed);
            Assert.Contains("lbButton: 已领取", claimed);
            // 1.1K after a single claim. The same value in the Task2 slice shows that the second
            // press on the claimed task added nothing.
            Assert.Contains("lbLingShi: 1.1K", claimed);
            Assert.Contains("lbButton: 未完成", claimed);
            var weekly = RoleTests.Part(output, "clicked Task2");
            Assert.Contains("lbTask: 境界达到筑基1层", weekly);
            Assert.Contains("lbLingShi: 1.1K", weekly);
            // Task2 switches to a different task list, so the level-1 realm task is no longer
            // listed.
            Assert.DoesNotContain("境界达到炼气1层", weekly);
        }

        [Fact]
        public void J33_BuyingChecksTheCountAndTheStockThenSpendsLingshi()
        {
            // Opens the buy dialog for shop item 2, which has stock 2 at 200 each. It then tries
            // the counts 0, 3 and 2 in turn.
            var output = RoleTests.Play("click ClickWanbaolou", "wait 1", "click Shop1", "wait 1", "show", "click UIWanbaolou/2/ShopItem/Buy", "wait 0.5",
                "type InputField 0", "click UIBuyShopItem/Buy", "wait 0.5", "show", "type InputField 3", "click UIBuyShopItem/Buy", "wait 0.5", "show",
                "type InputField 2", "click UIBuyShopItem/Buy", "wait 0.5", "show");
            var shop = RoleTests.Part(output, "clicked Shop1");
            Assert.Contains("icon <icon_502402> [click]\n  lbName: 洗髓丹\n  lbNum: 库存:2\n  lbPrice: 单价:200", shop);
            // Searched from the first typed line on, which holds the reply to count 0.
            Assert.Contains("lbContent: 请输入正确的数量", output.Substring(output.IndexOf("typed InputField")));
            // The search starts one character past the first "typed InputField", so it skips that
            // first typed-then-Buy pair and lands on the count-3 attempt.
            var tooMany = output.Substring(output.IndexOf("typed InputField\nclicked UIBuyShopItem/Buy", output.IndexOf("typed InputField") + 1));
            Assert.Contains("lbContent: 库存不足", tooMany);
            // Count 3 is refused for stock. The field keeps the 3, and the cost shows 3 × 200 =
            // 600.
            Assert.Contains("InputField: [3]\n  lbCost: 需要灵石:600", tooMany);
            // The last typed line is count 2, which equals the stock. Stock drops to 0 and 2 × 200
            // = 400 lingshi is spent, leaving 600.
            var bought = output.Substring(output.LastIndexOf("typed InputField"));
            Assert.Contains("lbContent: 兑换成功", bought);
            Assert.Contains("lbName: 洗髓丹\n  lbNum: 库存:0\n  lbPrice: 单价:200\n  Buy [click]", bought);
            Assert.Contains("lbLingShi: 600", bought);
        }

        [Fact]
        public void J34_RankingListsTheBracketWithThePlayersOwnRow()
        {
            var climb = new[] { "wait 10.5", "click Xiuwei", "wait 0.5", "click UIMainMenu/Metal/Toggle", "wait 0.3" }
                .Concat(Enumerable.Repeat(new[] { "click Upgrade", "wait 0.3" }, 9).SelectMany(l => l));
            var output = RoleTests.Play(climb.Concat(new[] { "click Xiuwei", "wait 0.3", "click ClickRanking", "wait 1", "show", "click Type2", "wait 0.5", "show", "click Bracket2", "wait 0.5", "show" }).ToArray());
            var forest = RoleTests.Part(output, "clicked ClickRanking");
            Assert.Contains("lbTips: 妖兽森林榜:筑基1层至元婴9层的修士,妖兽森林达到0可上榜", forest);
            // The role "acc" holds rank 1 in the forest list. Unfilled places down to rank 10 show
            // the vacant placeholder name.
            Assert.Contains("lbRank: 1\n  RankBg <rank_1>\n  lbName: acc", forest);
            Assert.Contains("lbRank: 10\n  lbName: 虚位以待", forest);
            var forge = RoleTests.Part(output, "clicked Type2");
            // A row with forge level 1 is followed by rank 2 with its rank_2 background.
            Assert.Contains("lbInfo: 炼器等级:1\n  lbRank: 2\n  RankBg <rank_2>", forge);
            // The list ends with a vacant row whose info is empty, then the player's own row (rank
            // 1, forge level 1), directly before the UIHome dump.
            Assert.Contains("lbName: 虚位以待\n  lbInfo: \n  lbRank: 1\n  lbInfo: 炼器等级:1\n== UIHome", forge);
            var other = RoleTests.Part(output, "clicked Bracket2");
            // The second bracket covers other realm levels. It has no filled rows, so rank 1 is
            // vacant and no forge level text appears.
            Assert.Contains("lbTips: 炼器榜:化神1层至合体9层的修士,炼器达到0可上榜", other);
            Assert.Contains("lbRank: 1\n  RankBg <rank_1>\n  lbName: 虚位以待", other);
            Assert.DoesNotContain("炼器等级", other);
        }
    }
}
