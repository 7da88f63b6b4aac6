/*
 * The shared server fixture and collection, the login helpers the other test classes build on, and
 * the login-flow tests. The server is started once for every class in the "server" collection and
 * keeps its accounts and roles across tests, so each test makes a new account name. NewPlayer
 * gives a data directory past the privacy agreement. Login and CreateRole give command lists that
 * callers extend with Concat and pass to PlayerRun. Run returns the output, while Start returns a
 * task, so a session can keep going while the test does other work.
 */
using System.Linq;
using System.Threading;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>The server stand-in on 127.0.0.1:8991 in this process, shared by the login tests.</summary>
    public class ServerFixture : System.IDisposable
    {
        public Server Server { get; } = new Server();
        /// <summary>
        /// Started when the collection's first test needs it and stopped when the collection is
        /// disposed; J43_DroppedConnectionAsksToReconnect stops and restarts this same instance.
        /// </summary>
        public ServerFixture() { Server.Start(); }
        public void Dispose() { Server.Stop(); }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }

    /// <summary>Jobs J03, J05, J06, J07, J41 and J43, typed into the player against the server stand-in.</summary>
    [Collection("server")]
    public class LoginTests
    {
        /// <summary>
        /// Shared by every caller of NewPlayer; Interlocked keeps the numbers distinct even if
        /// calls overlap.
        /// </summary>
        static int sAccounts;
        readonly ServerFixture mFixture;

        public LoginTests(ServerFixture fixture) { mFixture = fixture; }

        /// <summary>
        /// Takes the text from the last occurrence of marker; a missing marker makes LastIndexOf
        /// return −1, and Substring then throws ArgumentOutOfRangeException.
        /// </summary>
        internal static string After(string output, string marker) => output.Substring(output.LastIndexOf(marker));

        /// <summary>A player past the privacy agreement, with a fresh account name.</summary>
        internal static (string data, string account) NewPlayer()
        {
            var data = PlayerRun.NewDataDir();
            // The first run in the directory only confirms the privacy agreement, so later runs
            // there start at the login screen.
            PlayerRun.Run(data, "wait 1.5", "click Confirm", "wait 0.3");
            // Gives names like acc3_ followed by six hex digits; the random part keeps names
            // unique even though the counter starts over each test run.
            return (data, "acc" + Interlocked.Increment(ref sAccounts) + "_" + System.Guid.NewGuid().ToString("N").Substring(0, 6));
        }

        /// <summary>
        /// 123456 is the default that J03 later expects to find cached in the password field.
        /// </summary>
        internal static string[] Login(string account, string password = "123456") => new[]
        {
            "wait 1.5", "type InputAccount " + account, "type InputPassword " + password, "click Login", "wait 1",
        };

        /// <summary>
        /// The first EnterGame opens role creation and the second submits the typed name; the
        /// role's name is the account name.
        /// </summary>
        internal static string[] CreateRole(string name) => Login(name).Concat(new[]
        {
            "click EnterGame", "wait 0.5", "type InputName " + name, "click EnterGame", "wait 3",
        }).ToArray();

        [Fact]
        public void J03_LoginWithAccountCachesItAndRefusesAWrongPassword()
        {
            var (data, account) = NewPlayer();
            var first = PlayerRun.Run(data, Login(account).Append("show").ToArray());
            Assert.DoesNotContain("== UIAccount", first);
            Assert.Contains("lbSelectedServer: 青云", first);

            // The same data directory again: the account and password come back from the cache.
            // Typing 999 replaces the password, and the refusal keeps the account window open.
            var second = PlayerRun.Run(data, "wait 1.5", "show", "type InputPassword 999", "click Login", "wait 1", "show");
            Assert.Contains("InputAccount: [" + account + "]", second);
            Assert.Contains("InputPassword: [123456]", second);
            Assert.Contains("lbContent: 密码错误,错误代码:1", After(second, "clicked Login"));
            Assert.Contains("== UIAccount", After(second, "clicked Login"));
        }

        [Fact]
        public void J03_SdkLoginFailureAsksToRetryAndTheRetryOpensTheAccount()
        {
            // Start passes command-line options for the TapTap channel with one failing SDK login;
            // .Result waits for the player to exit.
            var output = PlayerRun.Start("--channel TapTap --sdk-fail-logins 1", PlayerRun.NewDataDir(), new[]
            {
                "wait 1.5", "click Confirm", "wait 1", "show", "click Confirm", "wait 1", "show",
                "type InputAccount tap_" + System.Guid.NewGuid().ToString("N").Substring(0, 8), "type InputPassword 123456", "click Login", "wait 1.5", "show",
            }).Result;
            // The first Confirm accepts the privacy agreement and the second, the last one,
            // answers the retry alert, so this slice holds the failure alert.
            var failed = output.Substring(0, output.LastIndexOf("clicked Confirm"));
            Assert.Contains("== UIAlert\n  lbTitle: 提示\n  lbContent: 授权失败,是否重新尝试", failed);
            Assert.DoesNotContain("== UIAccount", failed);
            // From the retry click up to the typed account: the alert is gone and the account
            // window is shown.
            var retried = output.Substring(output.LastIndexOf("clicked Confirm"), output.IndexOf("typed InputAccount") - output.LastIndexOf("clicked Confirm"));
            Assert.DoesNotContain("UIAlert", retried);
            Assert.Contains("== UIAccount", retried);
            var loggedIn = After(output, "clicked Login");
            Assert.Contains("lbContent: 防沉迷已开启，您当前可以正常游戏", loggedIn);
            Assert.Contains("lbSelectedServer: 青云", loggedIn);
        }

        [Fact]
        public void J05_ServerListTabsAndPickingAServer()
        {
            var (data, account) = NewPlayer();
            var output = PlayerRun.Run(data, Login(account).Concat(new[]
            {
                "click SelectServer", "wait 1", "show",
                "click Tab1", "wait 0.5", "show",
                "click Tab2", "wait 0.5", "click UIGameServerList/青云二区/GameServerItem", "wait 0.5", "show",
            }).ToArray());
            // Each tab is cut out between its own click and the next one; the role tab lists no
            // server because the new account has no role yet.
            var allTab = output.Substring(output.IndexOf("clicked SelectServer"), output.IndexOf("clicked Tab1") - output.IndexOf("clicked SelectServer"));
            Assert.Contains("lbName: 青云一区", allTab);
            Assert.Contains("lbName: 青云二区", allTab);
            var roleTab = output.Substring(output.IndexOf("clicked Tab1"), output.IndexOf("clicked Tab2") - output.IndexOf("clicked Tab1"));
            Assert.DoesNotContain("lbName:", roleTab);
            var picked = After(output, "clicked UIGameServerList/青云二区/GameServerItem");
            Assert.DoesNotContain("== UIGameServerList", picked);
            Assert.Contains("lbSelectedServer: 青云二区", picked);
        }

        [Fact]
        public void J07_CreateRoleChecksNamesThenEntersTheGame()
        {
            var (data, account) = NewPlayer();
            var output = PlayerRun.Run(data, Login(account).Concat(new[]
            {
                "click EnterGame", "wait 0.5", "click EnterGame", "wait 0.6", "show",
                "type InputName 一二三四五六七", "click EnterGame", "wait 0.6", "show",
                "type InputName " + account, "click Female", "click Water", "click EnterGame", "wait 3", "show",
            }).ToArray());
            // The empty-name refusal must appear before any name is typed; seven Chinese
            // characters then exceed the six-character limit.
            Assert.Contains("lbContent: 名字不能为空", output.Substring(0, output.IndexOf("typed InputName")));
            Assert.Contains("lbContent: 名字不能超过6个中文或12个英文", output);
            var home = After(output, "clicked EnterGame");
            Assert.Contains("== UIHome", home);
            Assert.Contains("lbRoleName: " + account, home);
            Assert.Contains("HeadIcon <head_female>", home);

            // The same name on another account is taken.
            var (data2, account2) = NewPlayer();
            // A second account tries the first account's name and is refused with error code 2.
            var taken = PlayerRun.Run(data2, Login(account2).Concat(new[]
            {
                "click EnterGame", "wait 0.5", "type InputName " + account, "click EnterGame", "wait 1", "show",
            }).ToArray());
            Assert.Contains("lbContent: 角色名已存在,错误代码:2", After(taken, "clicked EnterGame"));
        }

        [Fact]
        public void J06_J41_EnterGameWithARoleShowsHomeAndExitComesBackHome()
        {
            var (data, account) = NewPlayer();
            PlayerRun.Run(data, CreateRole(account));
            var output = PlayerRun.Run(data, Login(account).Concat(new[]
            {
                "click EnterGame", "wait 3", "show", "click Exit", "wait 2", "show",
            }).ToArray());
            // Only the home screen between entering and Exit is checked.
            var home = output.Substring(output.IndexOf("clicked EnterGame"), output.IndexOf("clicked Exit") - output.IndexOf("clicked EnterGame"));
            Assert.DoesNotContain("UICreateRole", home);
            Assert.Contains("== UIMainMenu", home);
            Assert.Contains("== UIHome", home);
            Assert.Contains("lbSceneName: 洞府", home);
            Assert.Contains("lbRoleName: " + account, home);
            Assert.Contains("lbStateName: 炼气1层", home);
            Assert.Contains("lbLingShi: 1000", home);
            Assert.Contains("lbFightPower: 战力:", home);
            var back = After(output, "clicked Exit");
            Assert.Contains("== UIHome", back);
            // Exit goes back home without a loading screen.
            Assert.DoesNotContain("UILoading", back);
        }

        [Fact]
        public void J43_LoginElsewhereShowsTheQuitAlertAndConfirmQuits()
        {
            var (data, account) = NewPlayer();
            PlayerRun.Run(data, CreateRole(account));
            // Start lets this session keep running while a second login on the same account kicks
            // it out.
            var first = PlayerRun.Start(data, Login(account).Concat(new[]
            {
                "click EnterGame", "wait 6", "show", "wait 6", "click Confirm", "wait 1", "show",
            }).ToArray());
            // Gives the first session time to log in before the second one starts.
            Thread.Sleep(2500);
            // The kicked session pays no more 灵气: one cave tick of the new session gives 100.
            var second = PlayerRun.Run(data, Login(account).Concat(new[] { "click EnterGame", "wait 12", "click Xiuwei", "wait 0.5", "show" }).ToArray());
            // 100/10 is one cave tick of 100 during the wait 12; a metal 灵气 count above that would
            // mean the kicked session was still being paid.
            Assert.Contains("lbCost: 金灵气:100/10", second);
            var output = first.Result;
            var alert = output.Substring(output.LastIndexOf("== UIAlert"));
            Assert.Contains("lbContent: 您的账号在异地登录，请确定是否本人操作", alert);
            // Confirm quits the game: the last show is never answered.
            Assert.EndsWith("clicked Confirm\n", output);
        }

        [Fact]
        public void J43_DroppedConnectionAsksToReconnect()
        {
            var (data, account) = NewPlayer();
            PlayerRun.Run(data, CreateRole(account));
            // The wait 40 keeps the player open across the whole outage below.
            var player = PlayerRun.Start(data, Login(account).Concat(new[]
            {
                "click EnterGame", "wait 40", "show", "click Confirm", "wait 3", "show",
            }).ToArray());
            // The client finds the connection gone when a heartbeat (every 10 s) fails to send.
            Thread.Sleep(6000);
            // Stopped 6 s in and restarted 34 s later, about when the player's wait 40 ends; a
            // failed heartbeat during the outage brings up the reconnect alert, and Confirm
            // reconnects to the restarted server.
            mFixture.Server.Stop();
            Thread.Sleep(34000);
            mFixture.Server.Start();
            var output = player.Result;
            // Reads from the first alert on, which must be the disconnect alert.
            var alert = output.Substring(output.IndexOf("== UIAlert"));
            Assert.Contains("lbContent: 服务器已断开连接,是否重新连接", alert);
            var back = After(output, "clicked Confirm");
            Assert.DoesNotContain("服务器已断开连接", back);
            Assert.Contains("== UIHome", back);
        }
    }
}
