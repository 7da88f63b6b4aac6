/*
 * Crafting tests on the shared server: forging, alchemy, the puppet tab, enhancing and infusing
 * equipment. Each test plays a script through RoleTests.Play and checks the widget text shown
 * after each click.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs J20–J25: forge and auto-forge, alchemy, puppet, enhance, infuse, equipment info.</summary>
    [Collection("server")]
    public class CraftTests
    {
        [Fact]
        public void J20_ForgeSpendsMaterialsAutoForgeRepeatsAndALockedDrawingIsRefused()
        {
            // Page2 holds a drawing above the role's level, so its Make is refused. Back on Page1,
            // Toggle is clicked before Make, and the 3.5 s wait leaves room for repeated forges.
            var output = RoleTests.Play("click Lianqi", "wait 1", "show", "click Page2", "wait 0.5", "click Make", "wait 0.5", "show",
                "click Page1", "wait 0.5", "click Toggle", "click Make", "wait 3.5", "show");
            var page = RoleTests.Part(output, "clicked Lianqi");
            Assert.Contains("lbLevel: 等级:1(0/2)\n  IconBg <pinzhi_01>\n  Icon <icon_400101> [click]\n  lbName: 铁剑\n  lbNeedLevel: 需要等级:1\n  lbMakeLevel: 生疏(0/2)", page);
            // 5/2 means 5 of the material held and 2 needed per forge.
            Assert.Contains("icon <icon_300002>\n    lbNum: 5/2", page);
            var locked = RoleTests.Part(output, "clicked Make");
            Assert.Contains("lbContent: 等级不足", locked);
            Assert.Contains("lbNeedLevel: 需要等级:2", locked);
            // After the last Make the material reads 1/2: 5 − 2 − 2 = 1, so two forges ran before
            // the material ran short. The craft level reached 2 (0/10) and proficiency 入门 (0/4).
            var auto = LoginTests.After(output, "clicked Make");
            Assert.Contains("lbLevel: 等级:2(0/10)", auto);
            Assert.Contains("lbMakeLevel: 入门(0/4)", auto);
            Assert.Contains("icon <icon_300002>\n    lbNum: 1/2", auto);
        }

        [Fact]
        public void J21_J22_AlchemyMakesAnElixirAndThePuppetTabCloses()
        {
            // Make crafts one elixir, Liankui opens the puppet tab, and CloseWindow then shows the
            // state after that tab is gone.
            var output = RoleTests.Play("click Liandan", "wait 1", "click Make", "wait 0.5", "show", "click Liankui", "wait 0.5", "show",
                "click CloseWindow", "wait 0.3", "show");
            var made = RoleTests.Part(output, "clicked Make");
            Assert.Contains("lbContent: 制作成功,获得<color=#6FBBE7>聚气丹</color>X2", made);
            // One craft gave progress 1/2 and a quality-2 icon; the material line reads 4 held
            // against 1 needed.
            Assert.Contains("lbLevel: 等级:1(1/2)\n  IconBg <pinzhi_02>\n  Icon <icon_501001> [click]", made);
            Assert.Contains("icon <icon_300003>\n    lbNum: 4/1", made);
            Assert.Contains("lbLingShi: 1000", RoleTests.Part(output, "clicked Liankui"));
            // After closing, the lbLingShi line is no longer directly followed by an lbShengwang
            // line.
            Assert.DoesNotContain("lbLingShi: 1000\n  lbShengwang", LoginTests.After(output, "clicked CloseWindow"));
        }

        [Fact]
        public void J23_J25_EnhanceRaisesTheLevelUpToTheCapAndShowsTheInfo()
        {
            // The first two Qianghua clicks enhance the weapon once and are then refused. Next the
            // 护腕 item is picked, Qianghua10 is clicked, and Qianghua is clicked again at the cap.
            var output = RoleTests.Play("click Lianqi", "wait 1", "click TabQianghua", "wait 1", "click Qianghua", "wait 0.5", "click Qianghua", "wait 0.7", "show",
                "click UIMainMenu/400301-4/DazaoBagItem", "wait 0.3", "click Qianghua10", "wait 0.5", "click Qianghua", "wait 0.7", "show",
                "click itemIcon", "wait 0.5", "show");
            var weapon = RoleTests.Part(output, "clicked Qianghua\nclicked Qianghua");
            Assert.Contains("lbContent: 强化成功", weapon);
            Assert.Contains("lbContent: 强化石不足", weapon);
            // At level 1 only 3 enhancing stones are left against 4 needed, which is why the
            // second Qianghua was refused; the next level would raise attack from 8 to 10.
            Assert.Contains("itemIcon <icon_400101> [click]\n  lbName: 铁剑\n  lbCurLevel: 等级:1\n  lbCurAttack: 攻击:8\n  lbNextLevel: 2\n  lbNextAttack: 10\n  lbCost: 消耗强化石:3/4", weapon);
            var capped = RoleTests.Part(output, "clicked Qianghua10\nclicked Qianghua");
            Assert.Contains("lbContent: 已达强化等级上限", capped);
            // At the cap the next level shows Max and another enhance gives the cap message.
            Assert.Contains("lbName: 护腕\n  lbCurLevel: 等级:1\n  lbCurAttack: 生命:8\n  lbNextLevel: Max", capped);
            var info = RoleTests.Part(output, "clicked itemIcon");
            // The quality word 良品 sits on its own line inside lbName, after the item name.
            Assert.Contains("== UIEquipInfo\n  quality <pinzhi_01>\n  icon <icon_400301>\n  lbName: 护腕\n良品\n  lbScore: 装备评分:", info);
            Assert.Contains("lbTitle1: 强化 (强化+1)", info);
        }

        [Fact]
        public void J24_InfuseNeedsAnOwnedElementAndItsExp()
        {
            // Wood is tried first and refused as not owned; Metal is then picked and the first
            // Zhuling is refused. The 9 s wait lets a cave tick add metal 灵气 before the second
            // Zhuling.
            var output = RoleTests.Play("click Lianqi", "wait 1", "click TabZhuling", "wait 1", "click UISelectZhulingType/Wood/Button", "wait 0.3", "show",
                "click UISelectZhulingType/Metal/Button", "wait 0.3", "click Zhuling", "wait 0.5", "show", "wait 9", "click Zhuling", "wait 0.5", "show",
                "click UIMainMenu/400301-4/DazaoBagItem", "wait 0.3", "show");
            var choose = RoleTests.Part(output, "clicked UISelectZhulingType/Wood/Button");
            Assert.Contains("== UISelectZhulingType\n  lbName: 金灵气\n  Button [click]", choose);
            Assert.Contains("lbName: 木灵气\n  lbTips: 未拥有该灵根", choose);
            Assert.Contains("lbElement: 选择灵气", choose);
            var poor = RoleTests.Part(output, "clicked Zhuling");
            Assert.Contains("lbContent: 灵气不足", poor);
            // With 0 metal 灵气 against 2 needed the infusion is refused, and the level stays at 0.
            Assert.Contains("lbCost: 消耗金灵气:0/2\n  lbCurLevel: 等级:0", poor);
            Assert.Contains("lbElement: 金灵气", poor);
            // The split drops everything from the next item selection on, so these checks only see
            // the infusion result.
            var done = LoginTests.After(output, "clicked Zhuling").Split("clicked UIMainMenu")[0];
            Assert.Contains("lbContent: 注灵成功", done);
            // 98/10 follows from one cave tick of 100 minus the 2 spent on this infusion; the next
            // level costs 10.
            Assert.Contains("lbCost: 消耗金灵气:98/10\n  lbCurLevel: 等级:1\n  lbCurAttack: 金攻:5\n  lbCurDefense: 金防:5\n  lbNextLevel: 2\n  lbNextAttack: 15", done);
            // The next piece has no element of its own: the picker opens and the weapon's element is not carried over.
            var next = LoginTests.After(output, "clicked UIMainMenu/400301-4/DazaoBagItem");
            Assert.Contains("== UISelectZhulingType", next);
            Assert.Contains("lbName: 护腕\n  lbElement: 选择灵气", next);
        }
    }
}
