/*
 * Plays the GM panel and the home screen's red dots through the player process and checks both the
 * printed screens and what the server side logs. The GM test swaps Console.Out for a StringWriter
 * while the player runs, so lines written to the console in this process, such as the "gm "
 * commands, can be read back. Screen text is cut into sections with RoleTests.Part and
 * LoginTests.After.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs J42 and J44: the GM panel and the red dots.</summary>
    [Collection("server")]
    public class PanelTests
    {
        [Fact]
        public void J42_TheGmPanelSendsACommandOnlyWhenBothFieldsAreFilled()
        {
            var console = Console.Out;
            var server = new StringWriter();
            // Console.Out is restored in the finally block so a failed run does not leave later
            // tests writing into this StringWriter.
            Console.SetOut(server);
            string output;
            try
            {
                output = RoleTests.Play("key F1", "wait 0.5", "show", "type Name1 additem", "click Send1", "wait 0.5",
                    "type Value2 5", "click Send2", "wait 0.5", "type Value1 201:100", "click Send1", "wait 0.5", "click CloseWindow", "wait 0.3", "show");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("== UIGMPanel\n  Name1: []\n  Value1: []\n  Send1 [click]", output);
            var sent = server.ToString().Split('\n');
            // Exactly one "gm " line: the first Send had only a name and the second only a value,
            // so neither of those was sent.
            Assert.Single(sent, l => l.StartsWith("gm "));
            // The single command carries the name typed earlier and the value typed last, joined
            // as "additem 201:100".
            Assert.Contains(sent, l => l.StartsWith("gm acc") && l.EndsWith(": additem 201:100"));
            Assert.DoesNotContain("UIGMPanel", LoginTests.After(output, "clicked CloseWindow"));
        }

        [Fact]
        public void J44_RedDotsShowTheCountsTheModulesPublish()
        {
            var output = RoleTests.Play("wait 1", "show", "click ClickCave", "wait 1", "click Upgrade", "wait 1", "click CloseWindow", "wait 1", "show",
                "click ClickMail", "wait 1", "click Btn2", "wait 1", "click CloseWindow", "wait 1", "show");
            // The last EnterGame click marks the home screen, so "before" spans from there to the
            // first cave click.
            int home = output.LastIndexOf("clicked EnterGame");
            var before = output.Substring(home, output.IndexOf("clicked ClickCave") - home);
            Assert.Contains("lblClickMail: 邮件\n    Dot: 2 <reddot>", before);
            Assert.Contains("lblClickCave: 洞府\n    Dot: 1 <reddot>", before);
            Assert.Contains("lblLianqi: 炼器\n    Dot: 2 <reddot>", before);       // a drawing and the weapon's enhancement
            Assert.Contains("lblClickWanbaolou: 万宝楼\n    Dot: 4 <reddot>", before); // a task and three shop items in stock
            // Part stops at the next click, so this is the home screen after the cave upgrade and
            // the first close.
            var upgraded = RoleTests.Part(output, "clicked CloseWindow");
            // The cave dot is gone once its one pending upgrade is done, while the mail count
            // stays at 2.
            Assert.DoesNotContain("lblClickCave: 洞府\n    Dot", upgraded);
            Assert.Contains("lblClickMail: 邮件\n    Dot: 2 <reddot>", upgraded);
            var claimed = LoginTests.After(output, "clicked CloseWindow");
            // After one mail is claimed its dot falls from 2 to 1, and the cave shows a dot again.
            Assert.Contains("lblClickMail: 邮件\n    Dot: 1 <reddot>", claimed);
            Assert.Contains("lblClickCave: 洞府\n    Dot: 1 <reddot>", claimed);
        }
    }
}
