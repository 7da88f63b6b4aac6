/*
 * Keeps app-wide settings in static fields and fills them in Init from Main.Instance: app id,
 * channel, editor flag, and a login server picked by the Local, Test or other setting. When
 * Main.Instance.Plugin exists, Init sends AppId and Channel to it as JSON and defers the callback
 * until the plugin's InitListener reply. That reply supplies Sign and, if present, Version.
 * Without a plugin the callback runs at once. Player is one PlayerContext created when the type
 * loads.
 */
using IxneNo.Core;
using LitJson;
using UnityEngine;

namespace DalleLio
{
    public class GApp
    {
        // Taptap平台应用标识
        public static readonly string TaptapAppId = "YOUR_TAPTAP_APP_ID";

        public static readonly string TaptapAppToken = "YOUR_TAPTAP_APP_TOKEN";

        // 是否方便编辑器调试
        public static bool UseEditorResource = false;

        /// <summary>
        /// This is the default; Init always replaces it with one of three fixed addresses.
        /// </summary>
        public static string LoginServer = "203.0.113.10:8991";
        public static string Sign = "";

        public static string Env;
        public static int AppId;
        public static string AppName = "荒域";
        public static int Channel;
        public static int Version;

        public static readonly PlayerContext Player = BaseContext.Create<PlayerContext>(null);

        public static void Init(System.Action callback)
        {
            AppId = Main.Instance.AppId;
            Channel = (int)Main.Instance.Channel;

            UseEditorResource = Application.isEditor;
            if (Main.Instance.LoginServer == Main.eLoginServer.Local)
            {
                LoginServer = "127.0.0.1:8991";
            }
            else if (Main.Instance.LoginServer == Main.eLoginServer.Test)
            {
                LoginServer = "203.0.113.10:8991";
            }
            else
            {
                LoginServer = "203.0.113.20:8991";
            }

            if (Main.Instance.Plugin != null)
            {
                Main.Instance.Plugin.InitListener = (data) =>
                {
                    var json = JsonMapper.ToObject(data);
                    // The callback runs only for Code 0. Any other code leaves Sign and Version as
                    // they were, and this listener never invokes the callback.
                    if ((int)json["Code"] == 0)
                    {
                        Sign = (string)json["Sign"];
                        if (json.Keys.Contains("Version"))
                        {
                            Version = (int)json["Version"];
                        }

                        callback.Invoke();
                    }
                };

                // Both values are sent as strings, not numbers.
                JsonData jsonData = new JsonData();
                jsonData["AppId"] = AppId.ToString();
                jsonData["Channel"] = Channel.ToString();
                Main.Instance.Plugin.Init(jsonData.ToJson());
            }
            else
            {
                callback.Invoke();
            }
        }
    }
}
