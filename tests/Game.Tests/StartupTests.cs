/*
 * Runs the player with PlayerRun against a data directory and checks the printed window dumps for
 * the privacy agreement, login, announcement and account input checks. A directory from NewDataDir
 * starts with the agreement not yet accepted. Accepting it in one run is remembered by the next
 * run on the same directory, which is how J01 and LoggedOutPlayer reach the login window.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs J01, J02, J04 and the account checks, typed into the player.</summary>
    public class StartupTests
    {
        /// <summary>
        /// Starts every run, so the first window is up before any input line.
        /// </summary>
        const string Boot = "wait 1.5";

        [Fact]
        public void J01_FirstRunShowsPrivacyAgreementThenLoginOnceAccepted()
        {
            var data = PlayerRun.NewDataDir();
            var first = PlayerRun.Run(data, Boot, "show", "click Confirm", "wait 0.3");
            Assert.StartsWith("== UIPrivacyAgreement\n", first);
            // Up to the Confirm click, only the agreement is shown and the login window is not.
            Assert.DoesNotContain("== UILogin", first.Substring(0, first.IndexOf("clicked Confirm")));

            // Second run on the same directory: the earlier Confirm must be remembered.
            var second = PlayerRun.Run(data, Boot, "show");
            Assert.DoesNotContain("UIPrivacyAgreement", second);
            Assert.Contains("== UILogin\n", second);
        }

        [Fact]
        public void J02_PrivacyAgreementCancelReadAndConfirm()
        {
            var output = PlayerRun.Run(PlayerRun.NewDataDir(), Boot,
                "click Cancel", "wait 0.5", "show",
                "click ClickReadPrivacy",
                "click Confirm", "wait 0.5", "show");
            // Text before the OpenURL line covers only the Cancel attempt, whose notice sits above
            // the still-open agreement.
            var afterCancel = output.Substring(0, output.IndexOf("OpenURL"));
            Assert.Contains("== Notice\n  lbContent: 需要同意才能进入游戏\n== UIPrivacyAgreement", afterCancel);
            Assert.Contains("OpenURL http://www.studio.example:8990/privacypolicy.html", output);
            var afterConfirm = output.Substring(output.IndexOf("clicked Confirm"));
            Assert.DoesNotContain("UIPrivacyAgreement", afterConfirm);
            Assert.Contains("== UIAccount\n", afterConfirm);
            Assert.Contains("== UILogin\n", afterConfirm);
        }

        /// <summary>
        /// Accepts the agreement in a throwaway first run, then runs Boot plus the given lines on
        /// that directory. Each test therefore starts at the login window.
        /// </summary>
        static string LoggedOutPlayer(params string[] lines)
        {
            var data = PlayerRun.NewDataDir();
            PlayerRun.Run(data, Boot, "click Confirm", "wait 0.3");
            // Boot is put first because the second run is a fresh start that also needs its wait.
            var all = new string[lines.Length + 1];
            all[0] = Boot;
            lines.CopyTo(all, 1);
            return PlayerRun.Run(data, all);
        }

        [Fact]
        public void J04_AnnouncementOpensAndCloses()
        {
            var output = LoggedOutPlayer("click Announcement", "wait 0.5", "show", "click CloseWindow", "wait 0.3", "show");
            var opened = output.Substring(0, output.IndexOf("clicked CloseWindow"));
            // The slice may begin with non-window lines, so it is cut at the first "==" header.
            // That first window must be the announcement.
            Assert.StartsWith("== UIAnnouncement\n", opened.Substring(opened.IndexOf("==")));
            Assert.DoesNotContain("UIAnnouncement", output.Substring(output.IndexOf("clicked CloseWindow")));
        }

        [Fact]
        public void AccountChecksRefuseEmptyAccountAndLongPassword()
        {
            // The first Login is sent with an empty account. The second uses a 13-character
            // password, one past the 12 allowed.
            var output = LoggedOutPlayer(
                "click Login", "wait 0.5", "show",
                "type InputAccount player1", "type InputPassword 1234567890123", "click Login", "wait 0.5", "show");
            var first = output.Substring(0, output.IndexOf("typed InputAccount"));
            Assert.Contains("lbContent: 账号不能为空", first);
            var second = output.Substring(output.IndexOf("typed InputAccount"));
            Assert.Contains("lbContent: 密码不能超过12个英文字母", second);
            // The account field keeps its typed text after the password is refused.
            Assert.Contains("InputAccount: [player1]", second);
        }
    }
}
