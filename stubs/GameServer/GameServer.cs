// Stand-in for the game's server: answers the client's RPC calls (JSON over HTTP POST) on 127.0.0.1, state in memory
// (users, their devices and mailboxes also kept in StateFile when one is set, so that they outlive a restart).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

public class GameServer : LocalHttpServer
{
    private class Session
    {
        public string UserId;
    }

    private readonly object sync = new object();
    private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
    private readonly Dictionary<string, string> usersByDevice = new Dictionary<string, string>();
    private readonly HashSet<string> users = new HashSet<string>();
    private readonly Dictionary<string, List<JObject>> mailboxes = new Dictionary<string, List<JObject>>();
    private int lastMessageId;
    private long lastUserId = 1000;

    public string ServerVersion { get; set; } = "1.0.0";
    // Clients below LatestClientVersion hear of a new version; below MinClientVersion they are outdated.
    public string LatestClientVersion { get; set; }
    public string MinClientVersion { get; set; }
    public List<string> CrashLogs { get; } = new List<string>();
    public List<JToken> Events { get; } = new List<JToken>();
    private string stateFile;

    public string StateFile
    {
        get { return stateFile; }
        set
        {
            stateFile = value;
            if (!File.Exists(value))
                return;
            var state = JObject.Parse(File.ReadAllText(value));
            lastUserId = (long)state["lastUserId"];
            lastMessageId = (int)state["lastMessageId"];
            users.UnionWith(state["users"].ToObject<List<string>>());
            foreach (var p in (JObject)state["usersByDevice"])
                usersByDevice[p.Key] = (string)p.Value;
            foreach (var p in (JObject)state["mailboxes"])
                mailboxes[p.Key] = p.Value.ToObject<List<JObject>>();
        }
    }

    private void Save()
    {
        if (stateFile == null)
            return;
        File.WriteAllText(stateFile, new JObject
        {
            ["lastUserId"] = lastUserId, ["lastMessageId"] = lastMessageId, ["users"] = new JArray(users),
            ["usersByDevice"] = JObject.FromObject(usersByDevice), ["mailboxes"] = JObject.FromObject(mailboxes),
        }.ToString());
    }

    protected override void Answer(HttpListenerContext context)
    {
        try
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            string answer;
            lock (sync)
                answer = Handle(JObject.Parse(body)).ToString(Newtonsoft.Json.Formatting.None);
            Reply(context, 200, answer);
        }
        catch (Exception e)
        {
            Reply(context, 400, new JObject { ["error"] = e.Message }.ToString());
        }
    }

    private static void Reply(HttpListenerContext context, int status, string text)
    {
        var bytes = Encoding.UTF8.GetBytes(text);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    // {"sessionId","clientVersion","invocations":[{"component","method","arguments"}]} -> {"sessionId","invocations":[...]}
    private JObject Handle(JObject request)
    {
        var sessionId = (string)request["sessionId"];
        Session session;
        if (sessionId == null || !sessions.TryGetValue(sessionId, out session))
        {
            sessionId = Guid.NewGuid().ToString("N");
            session = new Session();
            sessions[sessionId] = session;
        }
        var answers = new JArray();
        var invocations = request["invocations"] as JArray ?? new JArray();
        foreach (var invocation in invocations)
        {
            var arguments = invocation["arguments"] as JObject ?? new JObject();
            Dispatch(session, (string)invocation["component"], (string)invocation["method"], arguments, (string)request["clientVersion"], answers);
        }
        Save();
        return new JObject { ["sessionId"] = sessionId, ["invocations"] = answers };
    }

    private void Dispatch(Session session, string component, string method, JObject arguments, string clientVersion, JArray answers)
    {
        switch (component + "." + method)
        {
            case "auth.loginUser":
            case "auth.restoreUser":
                session.UserId = FindUser((string)arguments["userId"], (string)arguments["deviceId"]);
                answers.Add(Call("auth", method == "loginUser" ? "onLogin" : "onRestore",
                    new JObject { ["userId"] = session.UserId, ["userGroups"] = new JObject(), ["signIn"] = false }));
                break;
            case "auth.replaceAccessToken":
                var continueGame = arguments["continueGame"];
                answers.Add(Call((string)continueGame["component"], (string)continueGame["method"], null));
                break;
            case "eventreporter.send":
                Events.AddRange(arguments["events"] as JArray ?? new JArray());
                break;
            case "crashLog.putLog":
                CrashLogs.Add((string)arguments["log"]);
                break;
            case "email.sendMessage":
                var to = (string)arguments["userId"];
                if (to != null && users.Contains(to))
                    Mailbox(to).Add(new JObject
                    {
                        ["messageId"] = ++lastMessageId, ["text"] = arguments["text"], ["attach"] = arguments["attach"],
                        ["from"] = new JObject { ["name"] = session.UserId },
                    });
                answers.Add(Call("email", "onSendMessage", new JObject { ["result"] = to != null && users.Contains(to) }));
                break;
            case "email.getUnreadMessagesCount":
                answers.Add(Call("email", "onGetUnreadMessagesCount", new JObject { ["count"] = Mailbox(session.UserId).Count }));
                break;
            case "email.readMessage":
                var msgId = (int)arguments["msgId"];
                Mailbox(session.UserId).RemoveAll(m => (int)m["messageId"] == msgId);
                answers.Add(Call("email", "onReadMessage", new JObject { ["msgId"] = msgId }));
                answers.Add(Messages(session.UserId, arguments));
                break;
            case "email.getMessagesWithParams":
                answers.Add(Messages(session.UserId, arguments));
                break;
            case "time.getTime":
                answers.Add(Call("time", "onTime", new JObject { ["serverTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }));
                break;
            case "version.getVersion":
                var outdated = IsBelow(clientVersion, MinClientVersion);
                answers.Add(Call("version", "onVersion", new JObject
                {
                    ["serverVersion"] = ServerVersion,
                    ["newVersionAvailable"] = IsBelow(clientVersion, LatestClientVersion),
                    ["versionOutdated"] = outdated,
                }));
                if (outdated)
                    answers.Add(Error("VersionOutdated", "client version " + clientVersion));
                break;
            default:
                answers.Add(Error("UnknownMethod", component + "." + method));
                break;
        }
    }

    // Unread messages stay in the user's mailbox until read.
    private List<JObject> Mailbox(string userId)
    {
        List<JObject> box;
        if (!mailboxes.TryGetValue(userId ?? "", out box))
            mailboxes[userId ?? ""] = box = new List<JObject>();
        return box;
    }

    // Up to "limit" unread messages from "startMessageId" on.
    private JObject Messages(string userId, JObject arguments)
    {
        var start = (int?)arguments["startMessageId"] ?? 0;
        var limit = (int?)arguments["limit"] ?? int.MaxValue;
        var list = Mailbox(userId).FindAll(m => (int)m["messageId"] >= start);
        return Call("email", "onGetMessagesWithParams", new JObject { ["messages"] = new JArray(list.GetRange(0, Math.Min(limit, list.Count))) });
    }

    // The user id kept for the device; a known user id sent by the client wins.
    private string FindUser(string userId, string deviceId)
    {
        if (string.IsNullOrEmpty(userId) || !users.Contains(userId))
        {
            if (deviceId == null || !usersByDevice.TryGetValue(deviceId, out userId))
                userId = (++lastUserId).ToString();
        }
        users.Add(userId);
        if (deviceId != null)
            usersByDevice[deviceId] = userId;
        return userId;
    }

    private static bool IsBelow(string version, string bound)
    {
        Version v, b;
        return bound != null && Version.TryParse(version, out v) && Version.TryParse(bound, out b) && v < b;
    }

    private static JObject Call(string component, string method, JObject arguments)
    {
        return new JObject { ["component"] = component, ["method"] = method, ["arguments"] = arguments };
    }

    private static JObject Error(string errorName, string message)
    {
        return Call("system", "onError", new JObject { ["errorName"] = errorName, ["message"] = message });
    }
}
