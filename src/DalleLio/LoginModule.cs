/*
 * Runs the client login flow. It starts the platform login SDK on channels other than InApp, sends
 * account-login and role-creation requests to the login server, keeps the returned user data and
 * the chosen game server, and hands off to the game server once the server has a role. The SDK
 * path runs through mSdkStatus: ShowLoginAccount records that a login is wanted, SdkInitCallback
 * or the retry alert calls Login, and SdkLoginCallback opens the account window on success. A
 * successful ReqLoginAccount fills mUserData, which server selection, role creation and game entry
 * all depend on. The cached account and the last server per account live in PlayerPrefs.
 */
using System;
using UnityEngine;
using IxneNo.Core;
using PelbeRa;
using LitJson;

namespace DalleLio
{
    public class LoginModule : BaseModule
    {
        /// <summary>
        /// SDK states. Init moves None to Ready, a wanted login sets WaitLogin, and the login
        /// callback sets LoginSucceed or LoginFailed.
        /// </summary>
        private enum eSdkStatus
        {
            None = 0,
            Ready = 1,
            WaitLogin = 2,
            LoginFailed = 3,
            LoginSucceed = 4,
        }

        /// <summary>
        /// Holds the pending login request. It stays non-null while a request is in flight, which
        /// is how ReqLoginAccount turns away a second attempt until the response callback clears
        /// it.
        /// </summary>
        private C2SLoginAccount mLoginAccount;
        /// <summary>
        /// Same in-flight guard for ReqCreateRole; the create-role response callback clears it.
        /// </summary>
        private C2SCreateRole mCreateRole;
        /// <summary>
        /// User data parsed from the last successful login response. It stays null until then, and
        /// GetLastLoginServer, TaptapFcmStart and ReqEnterGame read it without checking.
        /// </summary>
        private UserData mUserData;
        private eSdkStatus mSdkStatus;

        /// <summary>
        /// The server the player will enter. In the shown code only SelectServer writes it, and
        /// that also broadcasts the choice.
        /// </summary>
        public UserGameServer SelectedServer { get; private set; }

        /// <summary>
        /// The listeners are set before InitSdkInterface is called, so they are in place for
        /// whatever init reports back. Only the TapTap channel puts the app id, name and token into
        /// the init JSON. With no plugin nothing is set up, and mSdkStatus stays None.
        /// </summary>
        protected override void OnCreate()
        {
            mSdkStatus = eSdkStatus.None;
            if (Main.Instance.Plugin != null)
            {
                var initData = new JsonData();
                Main.Instance.Plugin.InitSdkListener = SdkInitCallback;
                Main.Instance.Plugin.LoginListener = SdkLoginCallback;
                Main.Instance.Plugin.FcmListener = FcmCallback;
                if (Main.Instance.Channel == Main.eChannel.TapTap)
                {
                    initData["AppId"] = GApp.TaptapAppId;
                    initData["AppName"] = GApp.AppName;
                    initData["AppToken"] = GApp.TaptapAppToken;
                }

                Main.Instance.Plugin.InitSdkInterface(initData.ToJson());
            }
        }

        /// <summary>
        /// If no login has been asked for yet, the status just becomes Ready and ShowLoginAccount
        /// starts the login later. If ShowLoginAccount already ran and left WaitLogin, the login
        /// starts here. In every other state this does nothing.
        /// </summary>
        protected void SdkInitCallback(string data)
        {
            if (mSdkStatus == eSdkStatus.None)
            {
                mSdkStatus = eSdkStatus.Ready;
            }
            else if (mSdkStatus == eSdkStatus.WaitLogin)
            {
                Main.Instance.Plugin.Login("");
            }
        }

        /// <summary>
        /// data is JSON with an integer Code, and any value below 1 counts as success (0 or -1, for
        /// example). A code of 1 or more marks LoginFailed and shows a retry alert: cancel quits
        /// the application, and confirm sets WaitLogin and calls Login again, so the new result
        /// comes back through this same callback.
        /// </summary>
        void SdkLoginCallback(string data)
        {
            var json = JsonMapper.ToObject(data);
            var code = (int)json["Code"];
            if (code < 1)
            {
                mSdkStatus = eSdkStatus.LoginSucceed;
                Gui.OpenWindow(eUIWindow.Account);
            }
            else
            {
                mSdkStatus = eSdkStatus.LoginFailed;
                var alert = new AlertData();
                alert.Title = "提示";
                alert.Content = "授权失败,是否重新尝试";
                alert.CancelLabel = "退出游戏";
                alert.ConfirmLabel = "确认";
                alert.CancelHandler = () =>
                {
                    Application.Quit();
                };
                alert.ConfirmHandler = () =>
                {
                    mSdkStatus = eSdkStatus.WaitLogin;
                    Main.Instance.Plugin.Login("");
                };
                Gui.OpenWindow(eUIWindow.AlertRetryLoginSdk, alert);
            }
        }

        /// <summary>
        /// Runs after every successful account login. Every channel except InApp starts the TapTap
        /// FCM check for the account.
        /// </summary>
        void OnLoginAccount()
        {
            if (Main.Instance.Channel != Main.eChannel.InApp)
            {
                TaptapFcmStart();
            }
        }

        /// <summary>
        /// Works only when the plugin is an AndroidPlugin; for any other plugin the cast gives null
        /// and nothing happens. It reads mUserData.Account, so it must follow a successful login.
        /// </summary>
        void TaptapFcmStart()
        {
            var plugin = Main.Instance.Plugin as AndroidPlugin;
            if (plugin != null)
            {
                plugin.TaptapFcmStart(GApp.TaptapAppId, mUserData.Account);
            }
        }

        /// <summary>
        /// data must be the status code as a decimal string, since int.Parse throws on anything
        /// else. 500 and 1095 show a notice that play may continue. 1030 shows an alert that quits
        /// the game. 9002 asks for verification, and confirming calls the plugin's FcmStart again
        /// for the same account. Other codes are ignored.
        /// </summary>
        void FcmCallback(string data)
        {
            var code = int.Parse(data);
            if (code == 500 || code == 1095)
            {
                GNotice.Show("防沉迷已开启，您当前可以正常游戏");
            }
            else if (code == 1030)
            {
                AlertUtil.AlertQuitGame("未成年玩家当前无法进行游戏");
            }
            else if (code == 9002)
            {
                var alert = new AlertData();
                alert.Title = "提示";
                alert.Content = "请完成实名认证再继续进行游戏";
                alert.CancelLabel = "退出游戏";
                alert.ConfirmLabel = "实名认证";
                alert.CancelHandler = () =>
                {
                    Application.Quit();
                };
                alert.ConfirmHandler = () =>
                {
                    Main.Instance.Plugin.FcmStart(mUserData.Account);
                };
                Gui.OpenWindow(eUIWindow.Alert, alert);
            }
        }

        /// <summary>
        /// Returns the stored login response data parsed as JSON, or null if none is stored for
        /// this channel. UIAccount reads its Account and Password fields to prefill the form.
        /// </summary>
        public JsonData GetCacheAccount()
        {
            if (PlayerPrefs.HasKey(GApp.Channel + "/CacheAccount"))
            {
                return JsonMapper.ToObject(PlayerPrefs.GetString(GApp.Channel + "/CacheAccount"));
            }
            return null;
        }

        /// <summary>
        /// data is the raw Data string of a successful login response. The key includes the
        /// channel, so each channel keeps its own cache.
        /// </summary>
        public void CacheAccount(string data)
        {
            PlayerPrefs.SetString(GApp.Channel + "/CacheAccount", data);
        }

        /// <summary>
        /// Returns the id of the server last entered with this account, or -1 when none is stored.
        /// GetLastLoginServer treats -1 as having no preference.
        /// </summary>
        public int GetCacheServer(string account)
        {
            if (PlayerPrefs.HasKey(account + "/CacheServer"))
            {
                return PlayerPrefs.GetInt(account + "/CacheServer");
            }
            return -1;
        }

        /// <summary>
        /// Only ReqEnterGame writes this, just before handing a server that has a role to the game
        /// login.
        /// </summary>
        protected void CacheServer(string account, int server)
        {
            PlayerPrefs.SetInt(account + "/CacheServer", server);
        }

        /// <summary>
        /// Picks the default server after login. The cached server wins if its id is still in the
        /// list; otherwise the server with the fewest Players is chosen. For example, with no cache
        /// and servers A(120), B(40) and C(40), the result is B. An empty list gives null.
        /// </summary>
        UserGameServer GetLastLoginServer()
        {
            var cacheServer = GetCacheServer(mUserData.Account);
            // A cached id that no longer matches any server also falls through to the least-loaded
            // choice.
            if (cacheServer > -1)
            {
                foreach (UserGameServer server in mUserData.Servers)
                {
                    if (server.Id == cacheServer)
                    {
                        return server;
                    }
                }
            }
            
            UserGameServer minServer = null;
            foreach (UserGameServer server in mUserData.Servers)
            {
                // Strict less-than keeps the earliest server among equal player counts.
                if (minServer == null || server.Players < minServer.Players)
                {
                    minServer = server;
                }
            }

            // Only reached when the server list is empty; no server is selected then.
            if (minServer == null && mUserData.Servers.Count > 0)
            {
                minServer = mUserData.Servers[0];
            }
            
            return minServer;
        }

        /// <summary>
        /// Input is checked before anything is sent, with lengths measured by
        /// TextHelper.GetTextLen. A pending request, an empty account, an account over 30, an empty
        /// password or a password over 12 each show a notice and return without a request.
        /// </summary>
        public void ReqLoginAccount(string account, string password)
        {
            if (mLoginAccount != null)
            {
                GNotice.Show("正在登录账号,请稍后");
                return;
            }

            var len = TextHelper.GetTextLen(account);
            if (len == 0)
            {
                GNotice.Show("账号不能为空");
                return;
            }
            if (len > 30)
            {
                GNotice.Show("账号不能超过30个英文字母");
                return;
            }

            len = TextHelper.GetTextLen(password);
            if (len == 0)
            {
                GNotice.Show("密码不能为空");
                return;
            }

            if (len > 12)
            {
                GNotice.Show("密码不能超过12个英文字母");
                return;
            }

            GDebug.Log("Account->" + account);

            // mLoginAccount stays set until the response callback runs, which blocks duplicate
            // requests in the meantime.
            mLoginAccount = new C2SLoginAccount();
            mLoginAccount.Sign = GApp.Sign;
            mLoginAccount.Version = GApp.Version;
            mLoginAccount.Channel = GApp.Channel;
            mLoginAccount.Account = account;
            mLoginAccount.Password = password;
            var request = BaseContext.Create<NetRequest>();
            request.Request(GApp.LoginServer, eEvent.C2SLoginAccount, mLoginAccount, () =>
            {
                // Cleared before anything else, so every outcome, including a missing or
                // wrong-typed response, lets the player try again.
                mLoginAccount = null;
                var response = request.Response as S2CLoginAccount;
                if (response == null)
                {
                    GNotice.Show("登录失败");
                    return;
                }

                // Order matters here. mUserData must be set before GetLastLoginServer reads it,
                // and OnLoginAccount uses mUserData.Account. On a non-zero code, Data carries the
                // text shown beside the code.
                if (response.Code == 0)
                {
                    mUserData = JsonMapper.ToObject<UserData>(response.Data);
                    SelectServer(GetLastLoginServer());
                    CacheAccount(response.Data);
                    OnLoginAccount();
                    Gui.CloseWindow(eUIWindow.Account);
                }
                else
                {
                    GNotice.Show(response.Data + ",错误代码:" + response.Code.ToString());
                }
            });
        }

        /// <summary>
        /// The name is checked first: a GetTextLen of 0 or over 12 is rejected with a notice. Next
        /// comes the in-flight guard. Last, the method returns silently when login data or a
        /// selected server is missing.
        /// </summary>
        public void ReqCreateRole(string roleName, int sex, int soulRoot)
        {
            GDebug.Log("RoleName->" + roleName);

            var len = TextHelper.GetTextLen(roleName);
            if (len == 0)
            {
                GNotice.Show("名字不能为空");
                return;
            }

            if (len > 12)
            {
                GNotice.Show("名字不能超过6个中文或12个英文");
                return;
            }

            if (mCreateRole != null)
            {
                GNotice.Show("正在创建角色,请稍后");
                return;
            }

            if(mUserData == null || SelectedServer == null)
            {
                return;
            }

            mCreateRole = new C2SCreateRole();
            mCreateRole.Channel = GApp.Channel;
            mCreateRole.Account = mUserData.Account;
            mCreateRole.Server = SelectedServer.Id;
            mCreateRole.Name = roleName;
            mCreateRole.Sex = sex;
            mCreateRole.SoulRoot = soulRoot;
            var request = BaseContext.Create<NetRequest>();
            request.Request(GApp.LoginServer, eEvent.C2SCreateRole, mCreateRole, () =>
            {
                mCreateRole = null;
                var response = request.Response as S2CCreateRole;
                if (response == null)
                {
                    GNotice.Show("创角失败");
                    return;
                }

                // The role id and name are written into SelectedServer itself. ReqEnterGame then
                // sees a role and logs into the game server instead of reopening the create-role
                // window. GetServerList type 1 also starts listing this server.
                if (response.Code == 0)
                {
                    SelectedServer.RoleId = response.RoleId;
                    SelectedServer.RoleName = response.RoleName;
                    ReqEnterGame();
                }
                else
                {
                    GNotice.Show(response.Message + ",错误代码:" + response.Code.ToString());
                }
            });
        }

        /// <summary>
        /// A null server is stored and broadcast as well. The Login_OnSelectServer event is how
        /// UILogin updates the shown server name.
        /// </summary>
        public void SelectServer(UserGameServer server)
        {
            SelectedServer = server;
            Context.SendEvent(eEvent.Login_OnSelectServer, server);
        }

        /// <summary>
        /// Type 1 adds only servers where the account has a RoleId, and type 2 adds every server;
        /// any other value adds nothing. Items are keyed by server Name, so servers that share a
        /// name share one entry. This method never removes items.
        /// </summary>
        public void GetServerList(ScrollDataSource dataSource, int type)
        {
            var data = mUserData;
            if(data != null && data.Servers != null)
            {
                foreach(var server in data.Servers)
                {
                    if(type == 1)
                    {
                        if (!string.IsNullOrEmpty(server.RoleId))
                        {
                            dataSource.AddOrUpdateItem(server.Name, server);
                        }
                    }
                    else if(type == 2)
                    {
                        dataSource.AddOrUpdateItem(server.Name, server);
                    }
                }
            }
        }

        /// <summary>
        /// Nothing happens without a selected server. A server with no RoleId opens the create-role
        /// window, and a successful ReqCreateRole calls this method again. With a role, the server
        /// id is cached for the next login before Context.LoginGameServer takes over.
        /// </summary>
        public void ReqEnterGame()
        {
            if (SelectedServer != null)
            {
                if (string.IsNullOrEmpty(SelectedServer.RoleId))
                {
                    Gui.OpenWindow(eUIWindow.CreateRole);
                }
                else
                {
                    CacheServer(mUserData.Account, SelectedServer.Id);
                    Context.LoginGameServer(mUserData, SelectedServer);
                }
            }
        }

        /// <summary>
        /// The InApp channel uses the account window directly, while the other channels log in
        /// through the SDK.
        /// </summary>
        public void ShowLoginAccount()
        {
            if (Main.Instance.Channel == Main.eChannel.InApp)
            {
                Gui.OpenWindow(eUIWindow.Account);
            }
            else
            {
                // If the SDK is not ready yet, only the wish to log in is recorded, and the init
                // callback starts it. After an earlier login ended, a new one starts at once.
                if (mSdkStatus == eSdkStatus.Ready || mSdkStatus == eSdkStatus.LoginFailed || mSdkStatus == eSdkStatus.LoginSucceed)
                {
                    mSdkStatus = eSdkStatus.WaitLogin;
                    Main.Instance.Plugin.Login("");
                }
                else
                {
                    // WaitLogin also lands here, so a repeated call while a login is pending does
                    // not call Login a second time.
                    mSdkStatus = eSdkStatus.WaitLogin;
                }
            }
        }
    }
}
