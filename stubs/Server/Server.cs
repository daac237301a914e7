// Stand-in web server (not any real service's code) for the game's own web service and for
// Facebook, Twitter, Google/YouTube and the internet check, in memory, seeded from accounts.json.
// The game service answers at the root; each outside host answers under /<host>/... . It prints a
// line for each call and keeps what it was sent in Calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class StandInServer
{
    public class Call
    {
        public string Method, Path;
        public Dictionary<string, string> Form = new Dictionary<string, string>();
        public string Body, Note;
        public int Size;
        public override string ToString() { return Method + " /" + Path + (Form.Count > 0 ? " " + string.Join(" ", Form.Select(p => p.Key + "=" + Trim(p.Value))) : ""); }
        static string Trim(string s) { return s.Length > 160 ? s.Substring(0, 160) + "..." : s; }
    }

    private readonly List<Call> calls = new List<Call>();
    /// <summary>Every call answered so far.</summary>
    public List<Call> Calls { get { lock (calls) return calls.ToList(); } }
    public Action<string> Print = Console.WriteLine;
    public string Url { get; private set; }
    private readonly HttpListener listener = new HttpListener();
    private readonly JObject accounts;
    private readonly List<JObject> users = new List<JObject>();
    private readonly Dictionary<string, List<JObject>> records = new Dictionary<string, List<JObject>>();
    private readonly Dictionary<string, string> codes = new Dictionary<string, string>(), tokens = new Dictionary<string, string>();
    private readonly Dictionary<string, JObject> relationships = new Dictionary<string, JObject>();
    private readonly Dictionary<string, JObject> uploads = new Dictionary<string, JObject>();
    private readonly Dictionary<string, DateTime> issued = new Dictionary<string, DateTime>();
    private readonly List<string> posts = new List<string>();
    private string lastLine;
    private int repeats, nextId = 1;

    public static void Main(string[] args)
    {
        var server = new StandInServer(args.Length > 0 ? int.Parse(args[0]) : 8080);
        Console.WriteLine("Stand-in server at " + server.Url);
        Thread.Sleep(Timeout.Infinite);
    }

    public StandInServer(int port)
    {
        accounts = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.json")));
        foreach (JObject user in accounts["users"]) { user["UserID"] = nextId++; users.Add(user); }
        Url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    /// <summary>What was posted under the name (story, file, image, video, request, party_member...).</summary>
    public List<JObject> Records(string name) { lock (records) return records.ContainsKey(name) ? records[name].ToList() : new List<JObject>(); }
    public List<string> Posts { get { lock (posts) return posts.ToList(); } }

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); } catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Respond(context));
        }
    }

    private void Respond(HttpListenerContext context)
    {
        var request = context.Request;
        var call = new Call { Method = request.HttpMethod, Path = request.Url.AbsolutePath.TrimStart('/') };
        byte[] body;
        using (var ms = new MemoryStream()) { request.InputStream.CopyTo(ms); body = ms.ToArray(); }
        call.Size = body.Length;
        var query = HttpUtility.ParseQueryString(request.Url.Query);
        foreach (string key in query.AllKeys.Where(k => k != null)) call.Form[key] = query[key];
        string type = request.ContentType ?? "";
        if (type.StartsWith("application/x-www-form-urlencoded"))
        {
            var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
            foreach (string key in form.AllKeys.Where(k => k != null)) call.Form[key] = form[key];
        }
        else if (type.StartsWith("multipart/form-data")) ReadMultipart(type, body, call.Form);
        else call.Body = Encoding.UTF8.GetString(body);
        lock (calls) calls.Add(call);
        var response = context.Response;
        try
        {
            var answer = Route(call, request);
            string line = call + (call.Note != null ? " [" + call.Note + "]" : "") + " -> " + answer.Status;
            lock (calls)
            {
                if (line == lastLine) repeats++;
                else
                {
                    if (repeats > 0) Print("  (the call above " + repeats + " times more)");
                    Print(line);
                    lastLine = line;
                    repeats = 0;
                }
            }
            response.StatusCode = answer.Status;
            foreach (var h in answer.Headers) response.Headers[h.Key] = h.Value;
            response.ContentType = answer.Type;
            response.OutputStream.Write(answer.Body, 0, answer.Body.Length);
        }
        catch (Exception e)
        {
            Print(call + " -> 500 " + e.Message);
            response.StatusCode = 500;
            byte[] error = Encoding.UTF8.GetBytes(Json(new JObject { ["error"] = e.Message }));
            response.OutputStream.Write(error, 0, error.Length);
        }
        response.Close();
    }

    private static void ReadMultipart(string type, byte[] body, Dictionary<string, string> form)
    {
        string boundary = "--" + type.Substring(type.IndexOf("boundary=") + 9);
        string text = Encoding.GetEncoding("iso-8859-1").GetString(body);
        foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
        {
            int split = part.IndexOf("\r\n\r\n");
            if (split < 0) continue;
            string head = part.Substring(0, split);
            int nameAt = head.IndexOf("name=\"") + 6;
            string name = head.Substring(nameAt, head.IndexOf('"', nameAt) - nameAt);
            string value = part.Substring(split + 4).TrimEnd('\r', '\n', '-');
            form[name] = head.Contains("filename=") ? "<" + value.Length + " bytes>" : Encoding.UTF8.GetString(Encoding.GetEncoding("iso-8859-1").GetBytes(value));
        }
    }

    public class Answer
    {
        public int Status = 200;
        public string Type = "application/json";
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
    }

    static string Json(JToken token) { return token.ToString(Formatting.None); }
    static Answer Ok(JToken json, int status = 200) { return new Answer { Status = status, Body = Encoding.UTF8.GetBytes(Json(json)) }; }
    static Answer Redirect(string to) { var a = new Answer { Status = 302 }; a.Headers["Location"] = to; return a; }
    static string NewToken(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 16); }

    /// <summary>A blank PNG, for profile pictures.</summary>
    static Answer Picture()
    {
        using (var bitmap = new System.Drawing.Bitmap(100, 100))
        using (var ms = new MemoryStream())
        {
            bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            return new Answer { Type = "image/png", Body = ms.ToArray() };
        }
    }

    private Answer Route(Call call, HttpListenerRequest request)
    {
        string path = call.Path;
        string host = path.Split('/')[0];
        switch (host)
        {
            // Any path under google.com gets the same small page with status 200, unlike the real
            // site, which serves its own pages.
            case "google.com": return new Answer { Type = "text/html", Body = Encoding.UTF8.GetBytes("<html>ok</html>") };
            case "www.facebook.com":
            case "graph.facebook.com": return Facebook(call, path.Substring(host.Length));
            case "accounts.google.com":
            case "www.googleapis.com": return Google(call, request, path.Substring(host.Length));
            case "api.twitter.com":
            case "upload.twitter.com": return Twitter(call, request, path.Substring(host.Length));
            default: return Game(call, path);
        }
    }

    JObject Account(string network) { return (JObject)accounts[network][0]; }
    string Get(Call call, string key) { return call.Form.TryGetValue(key, out var v) ? v : null; }

    // ---- the game's own web service ----

    JObject Save(string name, JObject record)
    {
        lock (records)
        {
            if (!records.ContainsKey(name)) records[name] = new List<JObject>();
            record["id"] = nextId++;
            records[name].Add(record);
        }
        return record;
    }

    JObject UserBy(string field, string id) { lock (users) return users.FirstOrDefault(u => u[field] != null && Same(u[field].ToString(), id)); }

    static string Key(string user, string friend)
    {
        Func<string, string> number = id => decimal.TryParse(id, out var d) ? d.ToString("0.#########") : id;
        return number(user) + "/" + number(friend);
    }

    /// <summary>Ids compare as numbers where they are numbers (the game sends 1001.0 for 1001).</summary>
    static bool Same(string a, string b)
    {
        return decimal.TryParse(a, out var x) && decimal.TryParse(b, out var y) ? x == y : a == b;
    }

    private Answer Game(Call call, string path)
    {
        if (path.StartsWith("oauth/")) return Redirected(call, path.Substring(6));
        if (Get(call, "secretKey") != "game-service-key") return Ok(new JObject { ["error"] = "Wrong secret key" }, 403);
        switch (path)
        {
            case "user/create":
            {
                var user = (JObject)JObject.Parse(Get(call, "user"))["user"];
                lock (users) { user["UserID"] = nextId++; users.Add(user); }
                return Ok(new JObject { ["id"] = user["UserID"], ["message"] = "User created" });
            }
            case "user/update":
            {
                var user = UserBy("UserID", Get(call, "id"));
                if (user == null) return Ok(new JObject { ["error"] = "No such user" });
                foreach (var p in (JObject)JObject.Parse(Get(call, "user"))["user"]) if (p.Key != "UserID") user[p.Key] = p.Value;
                return Ok(new JObject { ["result"] = "User updated" });
            }
            case "user/exists": return Exists("UserID", call);
            case "user/exists/facebook": return Exists("FacebookID", call);
            case "user/exists/twitter": return Exists("TwitterID", call);
            case "user/exists/google": return Exists("GoogleID", call);
            case "user/facebook/picture":
            {
                var user = UserBy("FacebookID", Get(call, "facebookID"));
                return Ok(user != null && user["FacebookProfilePic"] != null
                    ? new JObject { ["result"] = true, ["fbProfilePic"] = user["FacebookProfilePic"] } : new JObject { ["result"] = false });
            }
            case "user/facebook/picture/update":
            {
                var user = UserBy("FacebookID", Get(call, "facebookID"));
                if (user != null) user["FacebookProfilePic"] = Get(call, "facebookProfilePic");
                return Ok(new JObject { ["result"] = user != null ? "Picture updated" : "No such user" });
            }
            case "user/twitter/picture/update":
            {
                var user = UserBy("TwitterID", Get(call, "twitterID"));
                if (user != null) { user["TwitterProfilePic"] = Get(call, "twitterProfilePic"); user["PictureDate"] = DateTime.Now.ToString("yyyy-MM-dd"); }
                return Ok(new JObject { ["result"] = user != null ? "Picture updated" : "No such user" });
            }
            case "user/twitter/ids":
            {
                var players = users.Where(u => u["TwitterID"] != null).ToList();
                var list = new JArray(players.Select(u =>
                {
                    var date = DateTime.Parse((string)u["PictureDate"] ?? "2000-01-01");
                    return new JObject { ["TwitterID"] = u["TwitterID"], ["TwitterUsername"] = u["TwitterUsername"], ["TwitterProfilePic"] = u["TwitterProfilePic"],
                        ["Day"] = date.Day, ["Month"] = date.Month, ["Year"] = date.Year };
                }));
                return Ok(new JObject { ["ids"] = new JArray(players.Select(u => u["TwitterID"].ToString())), ["users"] = list });
            }
            case "story/create": case "file/create": case "image/create": case "video/create": case "request/create":
            {
                string name = path.Split('/')[0];
                return Ok(new JObject { ["id"] = Save(name, (JObject)JObject.Parse(Get(call, name))[name])["id"], ["message"] = name + " saved" });
            }
            case "request/duplicate/story": return Duplicate(call, "story", "StoryID", "Description");
            case "request/duplicate/file": return Duplicate(call, "file", "FileID", "Name");
            case "party/member/create":
            {
                var member = (JObject)JObject.Parse(Get(call, "party_member"))["party_member"];
                Save("party_member", member);
                return Ok(new JObject { ["id"] = member["FriendID"], ["message"] = "Party member saved" });
            }
            case "party/relationship/create":
            {
                var relation = (JObject)JObject.Parse(Get(call, "party_relationship"))["party_relationship"];
                string key = Key((string)relation["UserID"], (string)relation["FriendID"]);
                lock (relationships)
                {
                    if (relationships.ContainsKey(key)) relation = relationships[key];
                    else relationships[key] = Save("party_relationship", relation);
                }
                return Ok(new JObject { ["id"] = relation["id"], ["FriendID"] = relation["FriendID"], ["UserID"] = relation["UserID"] });
            }
            case "party/relationship/status/change": return Relationship(call, "FriendStatus", "status", true);
            case "party/relationship/status": return Relationship(call, "FriendStatus", "status", false);
            case "party/relationship/permission/change": return Relationship(call, "TypePermission", "permission", true);
            case "party/relationship/permission": return Relationship(call, "TypePermission", "permission", false);
        }
        return Ok(new JObject { ["error"] = "Unknown call " + path }, 404);
    }

    Answer Exists(string field, Call call)
    {
        var user = UserBy(field, Get(call, "id"));
        return Ok(user != null ? new JObject { ["result"] = true, ["id"] = user["UserID"] } : new JObject { ["result"] = false });
    }

    /// <summary>A share of the same story or file to the same network was already made: result true with its url.</summary>
    Answer Duplicate(Call call, string kind, string idField, string matchField)
    {
        var request = (JObject)JObject.Parse(Get(call, "request"))["request"];
        var shared = (JObject)JObject.Parse(Get(call, kind))[kind];
        var same = Records(kind).Where(r => (string)r[matchField] == (string)shared[matchField]).Select(r => (int)r["id"]).ToList();
        var earlier = Records("request").FirstOrDefault(r => (string)r["SocialNetwork"] == (string)request["SocialNetwork"]
            && r[idField] != null && same.Contains((int)r[idField]));
        return Ok(earlier != null ? new JObject { ["result"] = true, ["url"] = earlier["URL"] ?? "" } : new JObject { ["result"] = false });
    }

    Answer Relationship(Call call, string field, string name, bool change)
    {
        string key = Key(Get(call, "userID"), Get(call, "friendID"));
        lock (relationships)
        {
            if (!relationships.TryGetValue(key, out var relation)) return Ok(new JObject { ["error"] = "No such relationship" });
            if (!change) return Ok(new JObject { [name] = relation[field] });
            relation[field] = name == "permission" ? (JToken)int.Parse(Get(call, name)) : Get(call, name);
            return Ok(new JObject { ["result"] = name + " changed" });
        }
    }

    /// <summary>The OAuth redirect endpoints: the browser lands with the code, the game polls with ?token=.</summary>
    Answer Redirected(Call call, string network)
    {
        string state = Get(call, network == "twitter" ? "oauth_token" : "state");
        lock (codes)
        {
            if (Get(call, "token") == null)
            {
                codes[network + state] = Get(call, network == "twitter" ? "oauth_verifier" : "code");
                return new Answer { Type = "text/html", Body = Encoding.UTF8.GetBytes("<html>You may close this window.</html>") };
            }
            if (!codes.TryGetValue(network + Get(call, "token"), out var code)) return Ok(new JObject());
            if (network == "twitter") return Ok(new JObject { ["oauth_verifier"] = code });
            var answer = new JObject { ["access_token"] = NewToken(network + "-") };
            tokens[(string)answer["access_token"]] = network;
            issued[(string)answer["access_token"]] = DateTime.UtcNow;
            if (network == "google") { answer["refresh_token"] = NewToken("refresh-"); tokens[(string)answer["refresh_token"]] = "google-refresh"; }
            codes.Remove(network + Get(call, "token"));
            return Ok(answer);
        }
    }

    // ---- Facebook ----

    static Answer GraphError(string message, string type, int code, int status = 400)
    {
        return Ok(new JObject { ["error"] = new JObject { ["message"] = message, ["type"] = type, ["code"] = code } }, status);
    }

    private Answer Facebook(Call call, string path)
    {
        // The real dialog shows a Facebook login and consent page. Here the browser is sent
        // straight back to redirect_uri with a new code and the given state, with no login and no
        // check of the client id or the redirect address.
        if (path == "/dialog/oauth") return Redirect(Get(call, "redirect_uri") + "?code=" + NewToken("fbcode-") + "&state=" + Get(call, "state"));
        // Any path ending in /picture gets the same blank PNG, even without a token. Graph's
        // picture edge answers with the user's own image, by default through a redirect.
        if (path.EndsWith("/picture")) return Picture();
        // A token is read only from the access_token field, and once issued it never expires here.
        // Graph also takes the token from an Authorization Bearer header, and its tokens do
        // expire.
        lock (codes) if (Get(call, "access_token") == null || !tokens.TryGetValue(Get(call, "access_token"), out var network) || network != "facebook")
            return GraphError("Invalid OAuth access token.", "OAuthException", 190);
        var me = Account("facebook");
        switch (path)
        {
            case "/me":
                if (Get(call, "fields") == "age_range") return Ok(new JObject { ["age_range"] = new JObject { ["min"] = me["age_min"] }, ["id"] = me["id"] });
                return Ok(new JObject { ["id"] = me["id"], ["first_name"] = me["first_name"], ["last_name"] = me["last_name"], ["gender"] = me["gender"] });
            case "/me/friends":
                var friends = accounts["facebook"].Where(f => me["friends"].Any(id => (string)id == (string)f["id"]) && UserBy("FacebookID", (string)f["id"]) != null);
                return Ok(new JObject { ["data"] = new JArray(friends.Select(f => new JObject { ["id"] = f["id"], ["name"] = f["first_name"] + " " + f["last_name"] })) });
            case "/me/feed":
            case "/me/photos":
            case "/me/videos":
                string message = Get(call, "message") ?? "";
                lock (posts)
                {
                    if (path == "/me/feed" && message.Length > 0 && posts.Contains("facebook " + message)) return GraphError("(#506) Duplicate status message", "OAuthException", 506);
                    posts.Add("facebook " + message);
                }
                return Ok(new JObject { ["id"] = me["id"] + "_" + nextId++ });
        }
        return GraphError("Unknown path components: " + path, "OAuthException", 2500);
    }

    // ---- Google and YouTube ----

    /// <summary>Seconds left of a Google access token's hour; 0 for an unknown or expired one.</summary>
    int SecondsLeft(string token)
    {
        lock (codes)
        {
            if (token == null || !tokens.TryGetValue(token, out var network) || network != "google") return 0;
            return Math.Max(0, 3600 - (int)(DateTime.UtcNow - issued[token]).TotalSeconds);
        }
    }

    private Answer Google(Call call, HttpListenerRequest request, string path)
    {
        var me = Account("google");
        switch (path)
        {
            // Like the Facebook dialog, this skips Google's sign-in and consent page and redirects
            // at once with a new code and the given state.
            case "/o/oauth2/auth": return Redirect(Get(call, "redirect_uri") + "?code=" + NewToken("gcode-") + "&state=" + Get(call, "state"));
            case "/oauth2/v4/token":
                lock (codes)
                {
                    // Only the refresh_token grant is served. Google's token endpoint also
                    // exchanges an authorization code (grant_type authorization_code), but such a
                    // request gets invalid_grant here; access tokens for Google come from the
                    // oauth/google poll instead.
                    if (Get(call, "grant_type") != "refresh_token" || !tokens.TryGetValue(Get(call, "refresh_token") ?? "", out var kind) || kind != "google-refresh")
                        return Ok(new JObject { ["error"] = "invalid_grant" }, 400);
                    string token = NewToken("google-");
                    tokens[token] = "google";
                    issued[token] = DateTime.UtcNow;
                    return Ok(new JObject { ["access_token"] = token, ["expires_in"] = 3600, ["token_type"] = "Bearer" });
                }
            case "/oauth2/v3/tokeninfo":
                int left = SecondsLeft(Get(call, "access_token"));
                if (left <= 0) return Ok(new JObject { ["error_description"] = "Invalid Value", ["error"] = "invalid_token" }, 400);
                return Ok(new JObject { ["aud"] = "game-google-client", ["sub"] = me["sub"], ["expires_in"] = left.ToString() });
        }
        string bearer = (request.Headers["Authorization"] ?? "").Replace("Bearer", "").Trim();
        if (SecondsLeft(Get(call, "access_token") ?? bearer) <= 0)
            return Ok(new JObject { ["error"] = new JObject { ["code"] = 401, ["message"] = "Invalid Credentials" } }, 401);
        switch (path)
        {
            case "/oauth2/v3/userinfo":
                return Ok(new JObject { ["sub"] = me["sub"], ["given_name"] = me["given_name"], ["family_name"] = me["family_name"], ["picture"] = me["picture"], ["gender"] = me["gender"] });
            case "/plus/v1/people/me/activities":
                lock (posts) posts.Add("google " + call.Body);
                return Ok(new JObject { ["id"] = NewToken("activity-") });
            case "/upload/youtube/v3/videos":
                string session = Get(call, "upload_id");
                if (session == null)
                {
                    session = NewToken("upload-");
                    lock (uploads) uploads[session] = new JObject { ["length"] = long.Parse(request.Headers["X-Upload-Content-Length"] ?? "0"), ["received"] = 0L };
                    var answer = Ok(new JObject());
                    answer.Headers["Location"] = Url + "www.googleapis.com/upload/youtube/v3/videos?upload_id=" + session;
                    return answer;
                }
                lock (uploads)
                {
                    if (!uploads.TryGetValue(session, out var upload)) return Ok(new JObject { ["error"] = "No such upload" }, 404);
                    if (upload["id"] != null) return Ok(new JObject { ["id"] = upload["id"], ["status"] = new JObject { ["uploadStatus"] = "processed" } });
                    // the bytes of a PUT add up; a status query ("bytes */N") sends none
                    long received = (long)upload["received"] + call.Size;
                    upload["received"] = received;
                    // YouTube places each PUT at the offset named in its Content-Range header.
                    // Here that header is never read and only body sizes are summed, so a chunk
                    // sent twice counts twice, and the upload finishes when the sum equals the
                    // declared length.
                    if (received != (long)upload["length"])
                    {
                        var unfinished = new Answer { Status = 308 };
                        if (received > 0) unfinished.Headers["Range"] = "bytes=0-" + (received - 1);
                        return unfinished;
                    }
                    upload["id"] = NewToken("video");
                    lock (posts) posts.Add("youtube " + upload["id"]);
                    return Ok(new JObject { ["id"] = upload["id"], ["status"] = new JObject { ["uploadStatus"] = "uploaded" } });
                }
        }
        return Ok(new JObject { ["error"] = "Not found" }, 404);
    }
}
