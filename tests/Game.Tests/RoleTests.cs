/*
 * Plays the role tab, xisui, elixirs, the bag and equipment through the player process, each test
 * starting from a fresh role on the home screen. Play runs one session, with the lines that create
 * a role put before the test's own lines. Part cuts the printed output into the screen that
 * follows a click, so each assertion reads one screen. The recycle-settings test runs two sessions
 * on one data folder to check what persists.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs J09–J16: main menu tabs, role panel, xisui, attributes, bag, items and equipment, as a user plays them.</summary>
    [Collection("server")]
    public class RoleTests
    {
        /// <summary>A new role on the home screen, then the lines.</summary>
        internal static string Play(params string[] lines)
        {
            var (data, account) = LoginTests.NewPlayer();
            return PlayerRun.Run(data, LoginTests.CreateRole(account).Concat(lines).ToArray());
        }

        /// <summary>What the player printed after the first line starting with marker, up to the next click.</summary>
        internal static string Part(string output, string marker)
        {
            // The match must start a line; if the marker is absent IndexOf gives -1 and start
            // becomes 0, so the section starts at the beginning of the output.
            int start = output.IndexOf("\n" + marker) + 1;
            // The search starts past the marker, so a marker spanning two clicks, as "clicked
            // Xisui\nclicked Xisui", is not cut at its own second click.
            int end = output.IndexOf("\nclicked ", start + marker.Length);
            return end < 0 ? output.Substring(start) : output.Substring(start, end - start);
        }

        /// <summary>
        /// Opens the role tab, where the bag and the soul roots are shown.
        /// </summary>
        static readonly string[] OpenBag = { "click Role", "wait 0.5" };

        [Fact]
        public void J09_J10_RoleTabShowsWornEquipmentAndSoulRootsAndClosesOnASecondClick()
        {
            // The role tab is clicked twice, so Part reads the first click and After the second.
            var output = Play(OpenBag.Concat(new[] { "show", "click Role", "wait 0.3", "show" }).ToArray());
            var role = Part(output, "clicked Role");
            Assert.Contains("Weapon [click]\n    bg <pinzhi_01>\n    icon <icon_400101>\n    lbLevel: Lv.1", role);
            Assert.Contains("Armor [click]\n    bg <pinzhi_00>\n    icon <equip_02>", role);
            Assert.Contains("lbMetal: 金灵根", role);
            Assert.DoesNotContain("lbWood", role);
            Assert.Contains("lbXisuiNum: 洗髓丹:5/2", role);
            var closed = LoginTests.After(output, "clicked Role");
            Assert.DoesNotContain("lbXisuiNum", closed);
            Assert.Contains("== UIHome", closed);
        }

        [Fact]
        public void J11_XisuiGainsSoulRootsUntilThePillsRunOut()
        {
            var output = Play(OpenBag.Concat(new[] { "click Xisui", "wait 0.5", "click Xisui", "wait 0.5", "show", "click Xisui", "wait 2.5", "show" }).ToArray());
            // The two-line marker picks the screen after the second of two consecutive Xisui
            // clicks.
            var twice = Part(output, "clicked Xisui\nclicked Xisui");
            Assert.Contains("lbContent: 洗髓成功,获得木灵根", twice);
            Assert.Contains("lbMetal: 金灵根\n  lbWood: 木灵根\n  lbWater: 水灵根", twice);
            // Each xisui takes 2 pills: 5 to 3 to 1, and with 1 left of the 2 needed the third
            // click is refused.
            Assert.Contains("lbXisuiNum: 洗髓丹:1/2", twice);
            Assert.Contains("lbContent: 需要洗髓丹", LoginTests.After(output, "clicked Xisui"));
        }

        [Fact]
        public void J12_J14_UsingElixirsChangesTheBagAndTheAttributesWindow()
        {
            var output = Play(OpenBag.Concat(new[]
            {
                "click BagPanacea", "wait 0.5", "click UIMainMenu/501002/BagItem", "wait 0.5", "show", "click Btn2", "wait 0.5",
                "click UIMainMenu/501001/BagItem", "wait 0.5", "click Btn1", "wait 0.5", "show",
                "click UIMainMenu/502402/BagItem", "wait 0.5", "show", "click CloseWindow",
                "click BtnAttribute", "wait 0.5", "show",
            }).ToArray());
            // The alert for item 501002 shows its quality frame, icon, name with grade and effect.
            var alert = Part(output, "clicked UIMainMenu/501002/BagItem");
            Assert.Contains("== UIAlertUseItem\n  itemQuality <pinzhi_02>\n  itemIcon <icon_501002>\n  lbName: 培元丹\n上品\n  lbDesc: 服用后生命永久+20", alert);
            // After using 501001 with Btn1 it is no longer in the bag, while 501002 shows a count
            // of 4.
            var used = Part(output, "clicked Btn1");
            Assert.DoesNotContain("UIAlertUseItem", used);
            Assert.Contains("icon <icon_501002>\n    lbNum: 4", used);
            Assert.DoesNotContain("icon_501001", used);
            var tips = Part(output, "clicked UIMainMenu/502402/BagItem");
            Assert.Contains("== UICommonItemTips\n  itemQuality <pinzhi_03>\n  itemIcon <icon_502402>\n  lbName: 洗髓丹\n极品\n  lbDesc: 洗髓时消耗,可获得新的灵根", tips);
            // The attributes window lists life 140 and attack 43 and the elixir counts 1 and 5.
            var attributes = Part(output, "clicked BtnAttribute");
            Assert.Contains("lbName: 生命\n  lbValue: 140\n  lbName: 攻击\n  lbValue: 43", attributes);
            Assert.Contains("icon <icon_501002>\n    lbNum: 1", attributes);
            Assert.Contains("icon <icon_501001>\n    lbNum: 5", attributes);
        }

        [Fact]
        public void J13_BagTabsListTheirCategoryWithTheBetterEquipmentArrow()
        {
            var output = Play(OpenBag.Concat(new[] { "click BagAll", "wait 0.5", "click BagEquip", "wait 0.5", "show", "click BagPanacea", "wait 0.5", "click BagOther", "wait 0.5", "show" }).ToArray());
            var equipment = Part(output, "clicked BagEquip");
            // The arrow follows only the better piece, 400102, and the next item in the tab is
            // 400201.
            Assert.Contains("icon <icon_400102>\n    lbNum: Lv.1\n    Arrow <arrow>\n  BagItem [click]\n    bg <pinzhi_01>\n    icon <icon_400201>", equipment);
            // The worn weapon 400101 is not listed with a level in the bag.
            Assert.DoesNotContain("icon_400101>\n    lbNum", equipment);
            Assert.DoesNotContain("icon_5024", equipment);
            var other = Part(output, "clicked BagOther");
            Assert.Contains("icon <icon_300003>\n    lbNum: 5\n  BagItem [click]\n    bg <pinzhi_01>\n    icon <icon_201>\n    lbNum: 1000", other);
            // Only the part of the screen from the Other tab's label on is checked, so equipment
            // shown elsewhere on the screen does not count.
            Assert.DoesNotContain("icon_4001", other.Substring(other.IndexOf("lblBagOther")));
        }

        [Fact]
        public void J15_ComparingEquippingAndRecyclingAPiece()
        {
            var output = Play(OpenBag.Concat(new[]
            {
                "click BagEquip", "wait 0.5", "click UIMainMenu/400102-2/BagItem", "wait 0.5", "show", "click Btn3", "wait 0.5", "show",
                "click UIMainMenu/400201-3/BagItem", "wait 0.5", "show", "click Btn4", "wait 0.5", "show",
            }).ToArray());
            var compare = Part(output, "clicked UIMainMenu/400102-2/BagItem");
            // With two weapons the compare view shows the worn one, 铁剑, scoring 28 beside the
            // chosen one, 青锋剑, scoring 66.
            Assert.Contains("lbName: 铁剑\n良品\n  lbScore: 装备评分:28", compare);
            Assert.Contains("lbName: 青锋剑\n上品\n  lbScore: 装备评分:66\n  lbTitle1: 强化 (强化+0)\n  lbBaseAttribute: 攻击:16\n  lbRandom1: 生命:40\n  lbRandom2: 攻击:10", compare);
            var worn = Part(output, "clicked Btn3");
            Assert.Contains("Weapon [click]\n    bg <pinzhi_02>\n    icon <icon_400102>", worn);
            Assert.Contains("lbContent: 获得<color=#6FE7AA>铁剑</color>", worn);
            // The line after the count begins another item, so the old weapon now in the bag has
            // no arrow.
            Assert.Contains("icon <icon_400101>\n    lbNum: Lv.1\n  ", worn);   // the worse piece has no arrow
            var single = Part(output, "clicked UIMainMenu/400201-3/BagItem");
            // A piece with nothing worn to compare against opens without the second info panel.
            Assert.DoesNotContain("EquipInfo1", single);
            Assert.Contains("lbName: 布甲\n良品", single);
            var recycled = Part(output, "clicked Btn4");
            // Recycling the armour gives 50 metal qi and removes it from the bag.
            Assert.Contains("lbContent: 金灵气+50", recycled);
            Assert.DoesNotContain("icon_400201", recycled);
        }

        [Fact]
        public void J16_RecycleSettingsAreKeptAndRecycleTheChosenQuality()
        {
            var (data, account) = LoginTests.NewPlayer();
            // The first session only chooses Quality2 for recycling and closes, so the setting
            // must be saved in the data folder.
            PlayerRun.Run(data, LoginTests.CreateRole(account).Concat(OpenBag).Concat(new[]
            {
                "click RecycleEquipments", "wait 0.5", "click Quality2", "click CloseWindow",
            }).ToArray());
            // The second session logs in to the same account instead of creating a role.
            var output = PlayerRun.Run(data, LoginTests.Login(account).Concat(new[] { "click EnterGame", "wait 3" }).Concat(OpenBag).Concat(new[]
            {
                "click RecycleEquipments", "wait 0.5", "show", "click CloseWindow", "click BagEquip", "wait 0.5", "click SortEquipments", "wait 0.5", "show",
            }).ToArray());
            Assert.Contains("Quality1 (off) [click]\n    lblQuality1: 良品\n  Quality2 (on)", Part(output, "clicked RecycleEquipments"));
            var sorted = Part(output, "clicked SortEquipments");
            // Sorting recycled 400102 for 100 metal qi and kept 400201.
            Assert.Contains("lbContent: 金灵气+100", sorted);
            Assert.DoesNotContain("icon_400102", sorted);
            Assert.Contains("icon <icon_400201>", sorted);
        }
    }
}
