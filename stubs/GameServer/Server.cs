// A game server's plain stand-in, not the game's server: one TCP port serves the login requests
// (one-shot) and the game connection, with the client's own PelbeRa messages and framing. Accounts,
// roles and each player's state live in memory. Where the real server applies game rules it applies
// the plainest fixed rule: a new account is registered on its first login, a new role starts at the
// lowest State level with one soul root (the one picked) and the bag of Role.Start (Bag.cs), an unknown role gets
// S2CLogin code 2, and a role that logs in
// from a second connection logs the first one out (S2CLogin code 3): that connection stays open, but
// answers only login requests and heartbeats and no longer acts for the role.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using IxneNo.Core;
using PelbeRa;
using MailItem = PelbeRa.MailItem;
using Panacea = PelbeRa.Panacea;

namespace GameServer
{
    public class Account
    {
        public string Name;
        public string Password;
    }

    public partial class Role
    {
        public string Gid;
        public string Account;
        public int ServerId;
        public string Name;
        public int Sex;
        public int SoulRoots;
        public int Level;
        public double CreateTime;
        public int CaveLevel = 1;
        public int CaveSettings;
    }

    public partial class Server
    {
        public static readonly (int Id, string Name)[] GameServers = { (1, "青云一区"), (2, "青云二区") };

        readonly object mLock = new object();
        readonly Dictionary<string, Account> mAccounts = new Dictionary<string, Account>();
        readonly Dictionary<string, Role> mRoles = new Dictionary<string, Role>();
        readonly List<TcpClient> mClients = new List<TcpClient>();
        readonly Dictionary<string, Session> mOnline = new Dictionary<string, Session>();
        TcpListener mListener;

        public int Port { get; }
        public Tables Tables { get; }

        public Server(int port = 8991)
        {
            Port = port;
            Tables = new Tables(UnityEditor.AssetDatabase.ProjectRoot);
        }

        public void Start()
        {
            mListener = new TcpListener(IPAddress.Loopback, Port);
            mListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            mListener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            mListener.Stop();
            DropConnections();
        }

        /// <summary>Closes every open connection, as a crashed or restarted server would.</summary>
        public void DropConnections()
        {
            lock (mClients)
            {
                foreach (var c in mClients) c.Close();
                mClients.Clear();
            }
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var client = mListener.AcceptTcpClient();
                    lock (mClients) mClients.Add(client);
                    new Thread(() => new Session(this, client).Run()) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        internal void Forget(TcpClient client)
        {
            lock (mClients) mClients.Remove(client);
        }

        public static long NowMs => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        internal S2CLoginAccount LoginAccount(C2SLoginAccount req)
        {
            lock (mLock)
            {
                if (!mAccounts.TryGetValue(req.Account ?? "", out var account))
                    mAccounts[req.Account] = account = new Account { Name = req.Account, Password = req.Password };
                else if (account.Password != req.Password)
                    return new S2CLoginAccount { Code = 1, Data = "密码错误" };
                return new S2CLoginAccount { Code = 0, Data = UserData(account, req.Channel) };
            }
        }

        string UserData(Account account, int channel)
        {
            var servers = GameServers.Select(s =>
            {
                var role = mRoles.Values.FirstOrDefault(r => r.Account == account.Name && r.ServerId == s.Id);
                return new Dictionary<string, object>
                {
                    ["Id"] = s.Id, ["Zone"] = 1, ["Status"] = 1,
                    ["Players"] = mRoles.Values.Count(r => r.ServerId == s.Id),
                    ["Name"] = s.Name, ["Host"] = "127.0.0.1:" + Port,
                    ["RoleId"] = role?.Gid ?? "", ["RoleName"] = role?.Name ?? "",
                };
            }).ToList();
            return JsonSerializer.Serialize(new Dictionary<string, object>
            {
                ["Channel"] = channel, ["Birthday"] = "", ["Account"] = account.Name, ["Password"] = account.Password, ["Servers"] = servers,
            });
        }

        internal S2CCreateRole CreateRole(C2SCreateRole req)
        {
            lock (mLock)
            {
                if (!mAccounts.ContainsKey(req.Account ?? ""))
                    return new S2CCreateRole { Code = 1, Message = "账号不存在" };
                if (mRoles.Values.Any(r => r.Name == req.Name))
                    return new S2CCreateRole { Code = 2, Message = "角色名已存在" };
                if (mRoles.Values.Any(r => r.Account == req.Account && r.ServerId == req.Server))
                    return new S2CCreateRole { Code = 3, Message = "该服务器已有角色" };
                var role = new Role
                {
                    Gid = Guid.NewGuid().ToString("N"), Account = req.Account, ServerId = req.Server, Name = req.Name,
                    Sex = req.Sex == 2 ? 2 : 1,
                    // The client sends the toggle's 0-based index; soul roots are elements 1..5.
                    SoulRoots = 1 << (Math.Clamp(req.SoulRoot, 0, 4) + 1),
                    Level = (int)Tables.States.Keys.DefaultIfEmpty(1).Min(),
                    CreateTime = NowMs,
                };
                role.Start(Tables);
                role.StartMails();
                mRoles[role.Gid] = role;
                return new S2CCreateRole { Code = 0, RoleId = role.Gid, RoleName = role.Name };
            }
        }

        /// <summary>Marks the role online in this session and returns the session it was online in before.</summary>
        internal Session SetOnline(Role role, Session session)
        {
            lock (mLock)
            {
                mOnline.TryGetValue(role.Gid, out var last);
                mOnline[role.Gid] = session;
                return last != session ? last : null;
            }
        }

        internal Role FindRole(string account, string roleId)
        {
            lock (mLock) return mRoles.TryGetValue(roleId ?? "", out var role) && role.Account == account ? role : null;
        }
    }

    /// <summary>One connection: reads frames, answers each request from the player's state.</summary>
    partial class Session
    {
        static readonly S2CLogin LoggedInElsewhere = new S2CLogin { Code = 3 };

        readonly Server mServer;
        readonly TcpClient mClient;
        readonly NetworkStream mStream;
        Role mRole;
        long mSceneStart;

        public Session(Server server, TcpClient client)
        {
            mServer = server;
            mClient = client;
            mStream = client.GetStream();
        }

        public void Run()
        {
            var header = new byte[NetMessage.HEADER_SIZE];
            try
            {
                while (ReadFully(header))
                {
                    int length = BitConverter.ToInt32(header, 0);
                    var data = NetMessage.Create(length);
                    data.Code = BitConverter.ToUInt16(header, 4);
                    if (length > 0 && !ReadFully(data.Data, length)) break;
                    if (PBClass.ToProtoMessage(data, out var msg) == 0) lock (this) Handle(msg);
                    data.Recycle();
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                Leave();
                mServer.Forget(mClient);
                mClient.Close();
            }
        }

        bool ReadFully(byte[] buffer, int count = -1)
        {
            if (count < 0) count = buffer.Length;
            int read = 0;
            while (read < count)
            {
                int n = mStream.Read(buffer, read, count - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        void Send(eEvent code, ProtoMessage msg)
        {
            var frame = PBClass.ToNetMessage(code, msg);
            try
            {
                lock (mStream) mStream.Write(frame.Data, 0, frame.Size);
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            frame.Recycle();
        }

        void ChangeToHome()
        {
            StopFight();
            mSceneStart = Server.NowMs;
            Send(eEvent.S2CChangeScene, new S2CChangeScene { SceneId = "home-" + mRole.Gid, ConfigId = mServer.Tables.HomeScene, TableId = 0 });
        }

        /// <summary>The role logged in from another connection: this one is told so and stops acting for it.</summary>
        void LogOut()
        {
            lock (this)
            {
                if (mRole == null) return;   // closed already
                Send(eEvent.S2CLogin, LoggedInElsewhere);
                Leave();
            }
        }

        /// <summary>No more ticks or fights for the role, which was last seen now.</summary>
        void Leave()
        {
            lock (this)
            {
                mCaveTimer?.Dispose();
                StopFight();
                if (mRole != null) mRole.LastSeen = Server.NowMs;
                mRole = null;
            }
        }

        void Handle(ProtoMessage msg)
        {
            if (mRole == null && !(msg is C2SLoginAccount || msg is C2SCreateRole || msg is C2SLogin || msg is C2SHeartBeat)) return;
            switch (msg)
            {
                case C2SLoginAccount req:
                    Send(eEvent.S2CLoginAccount, mServer.LoginAccount(req));
                    break;
                case C2SCreateRole req:
                    Send(eEvent.S2CCreateRole, mServer.CreateRole(req));
                    break;
                case C2SLogin req:
                    mRole = mServer.FindRole(req.Account, req.RoleId);
                    if (mRole == null)
                    {
                        Send(eEvent.S2CLogin, new S2CLogin { Code = 2, Time = Server.NowMs });
                        break;
                    }
                    mServer.SetOnline(mRole, this)?.LogOut();
                    var reward = OfflineReward();
                    Send(eEvent.S2CLogin, new S2CLogin
                    {
                        Code = 0, Time = Server.NowMs,
                        Data = new Player
                        {
                            Gid = mRole.Gid, Name = mRole.Name, Sex = mRole.Sex, CreateTime = mRole.CreateTime,
                            Exp = mRole.Exp, Level = mRole.Level, SoulRoots = mRole.SoulRoots,
                            Equipments = mRole.Equipments.Where(e => e != null).ToList(),
                            UpgradeSettings = mRole.UpgradeSettings, Skills = mRole.Skills.Values.ToList(),
                            Panaceas = mRole.Panaceas.Select(p => new Panacea { ConfigId = p.Key, Num = p.Value }).ToList(),
                        },
                    });
                    ChangeToHome();
                    StartCave();
                    if (reward != null) Send(eEvent.S2COfflineReward, reward);
                    break;
                case C2SGm req:
                    Console.WriteLine("gm " + mRole?.Name + ": " + req.Name + " " + req.Value);
                    break;
                case C2SHeartBeat _:
                    Send(eEvent.S2CHeartBeat, new S2CHeartBeat { Time = Server.NowMs });
                    break;
                case C2SSceneReady req when mFight != null && req.SceneId == mFight.SceneId:
                    FightReady();
                    break;
                case C2SSceneReady req:
                    Send(eEvent.S2CSceneReady, new S2CSceneReady { SceneId = req.SceneId, SceneTime = (Server.NowMs - mSceneStart) / 1000.0 });
                    break;
                case C2SBackHome _:
                    ChangeToHome();
                    break;
                case C2SBagInfo _:
                    Send(eEvent.S2CBagInfo, new S2CBagInfo { Items = mRole.Bag, RecycleSettings = mRole.RecycleSettings });
                    break;
                case C2SUseItem req:
                    UseItem(req);
                    break;
                case C2SRecycleEquipment req:
                    RecycleEquipment(req);
                    break;
                case C2SRecycleEquipSettings req:
                    mRole.RecycleSettings = req.Settings;
                    break;
                case C2SUpgradeLevel req:
                    UpgradeLevel(req);
                    break;
                case C2SUpgradeLvSettings req:
                    mRole.UpgradeSettings = req.Settings;
                    Send(eEvent.S2CUpgradeLvSettings, new S2CUpgradeLvSettings { Settings = req.Settings });
                    break;
                case C2SUpgradeSkill req:
                    UpgradeSkill(req);
                    break;
                case C2SXisui _:
                    Xisui();
                    break;
                case C2SCaveInfo _:
                    Send(eEvent.S2CCaveInfo, new S2CCaveInfo { Level = mRole.CaveLevel, Settings = mRole.CaveSettings });
                    break;
                case C2SMailList _:
                    Send(eEvent.S2CMailList, new S2CMailList { Type = 0, Items = mRole.Mails });
                    break;
                case C2SOperateMail req:
                    OperateMail(req);
                    break;
                case C2SMakeInfo _:
                    Send(eEvent.S2CMakeInfo, new S2CMakeInfo
                    {
                        ForgeLevels = mRole.MakeLevels[1].Values.ToList(),
                        AlchemyLevels = mRole.MakeLevels[2].Values.ToList(),
                        PuppetLevels = mRole.MakeLevels[3].Values.ToList(),
                    });
                    break;
                case C2SMakeItem req:
                    MakeItem(req);
                    break;
                case C2SEquipmentQianghua req:
                    Qianghua(req);
                    break;
                case C2SEquipmentZhuling req:
                    Zhuling(req);
                    break;
                case C2STowerInfo _:
                    Send(eEvent.S2CTowerInfo, TowerInfo());
                    break;
                case C2STowerSettings req:
                    mRole.TowerSettings = req.Settings;
                    Send(eEvent.S2CTowerSettings, new S2CTowerSettings { Settings = req.Settings });
                    break;
                case C2SAddTowerCount _:
                    if (BuyTicket("TiemTowerSetting")) Send(eEvent.S2CTowerInfo, TowerInfo());
                    break;
                case C2SEnterTower _:
                    EnterTower();
                    break;
                case C2STowerBuffs _:
                    Send(eEvent.S2CTowerBuffs, new S2CTowerBuffs { States = mRole.TowerBuffs });
                    break;
                case C2SActiveTowerBuff req:
                    ActiveTowerBuff(req);
                    break;
                case C2STaskInfo _:
                    SendTasks();
                    break;
                case C2SGainTaskReward req:
                    GainTaskReward(req);
                    break;
                case C2SShopInfo req:
                    SendShop(mServer.Tables.Exchanges.Where(e => e.Value.GetProperty("Type").GetInt32() == req.Type).Select(e => e.Key));
                    break;
                case C2SBuyShopItem req:
                    BuyShopItem(req);
                    break;
                case C2SRanking req:
                    Ranking(req);
                    break;
                case C2SCollectLSInfo _:
                    Send(eEvent.S2CCollectLSInfo, CollectInfo());
                    break;
                case C2SCollectLS req:
                    CollectLS(req);
                    break;
                case C2SCaveSettings req:
                    mRole.CaveSettings = req.Settings;
                    Send(eEvent.S2CCaveSettings, new S2CCaveSettings { Settings = req.Settings });
                    break;
                case C2SUpgradeCave _:
                    UpgradeCave();
                    break;
                case C2SYaoShouSenLinInfo _:
                    Send(eEvent.S2CYaoShouSenLinInfo, ForestInfo());
                    break;
                case C2SEnterYaoShouSenLin _:
                    EnterForest();
                    break;
                case C2SNextYaoShouLevel _:
                    NextForestLevel();
                    break;
                case C2SSaodangYaoShouSenLin _:
                    Saodang();
                    break;
                case C2SAddYaoShouSenLinCount _:
                    if (BuyTicket("MonsterForestSetting")) Send(eEvent.S2CYaoShouSenLinInfo, ForestInfo());
                    break;
                case C2SHuanjingInfo _:
                    Send(eEvent.S2CHuanjingInfo, HuanjingInfo());
                    break;
                case C2SSelectHuanjingDifficulty req:
                    mRole.HuanjingState = req.State;
                    mRole.HuanjingDifficulty = req.Difficulty;
                    Send(eEvent.S2CSelectHuanjingDifficulty, new S2CSelectHuanjingDifficulty { State = req.State, Difficulty = req.Difficulty });
                    break;
                case C2SAddHuanjingCount _:
                    if (BuyTicket("HuangJingSetting")) Send(eEvent.S2CHuanjingInfo, HuanjingInfo());
                    break;
                case C2SEnterHuanjing _:
                    EnterHuanjing();
                    break;
                case C2SGainHuanjingRewards req:
                    GainHuanjingRewards(req);
                    break;
                case C2SCiyuanInfo req:
                    Send(eEvent.S2CCiyuanInfo, CiyuanInfo(req.ConfigId));
                    break;
                case C2SAddCiyuanCount _:
                    if (BuyTicket("CiYuanSetting")) Send(eEvent.S2CCiyuanInfo, CiyuanInfo(mServer.Tables.Ciyuans.Keys.Min()));
                    break;
                case C2SEnterCiyuan req:
                    EnterCiyuan(req);
                    break;
                case C2SReliveNow _:
                    ReliveNow();
                    break;
            }
        }
    }
}
