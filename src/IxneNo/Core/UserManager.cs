/*
 * Plain data holders for server replies: a code-and-message base, login data with the account's
 * server list, and the id and name of a created role.
 */
using System.Collections.Generic;

namespace IxneNo.Core
{
    public class HttpResponse
    {
        public int Code;
        public string Message;
    }

    public class UserGameServer
    {
        public int Id;
        public int Zone;
        public int Status;
        public int Players;
        public string Name;
        public string Host;
        public string RoleId;
        public string RoleName;
        public double OpenTime;
    }

    public class UserData
    {
        /// <summary>
        /// Defaults give a new UserData empty strings and an empty server list instead of nulls.
        /// </summary>
        public int Channel = 0;
        public string Birthday = "";
        public string Account = "";
        public string Password = "";
        public List<UserGameServer> Servers = new List<UserGameServer>();
    }

    class LoginAccountResponse : HttpResponse
    {
        public UserData Data = null;
    }

    class CreateRoleResponse : HttpResponse
    {
        public string RoleId = "";
        public string RoleName = "";
    }
}
