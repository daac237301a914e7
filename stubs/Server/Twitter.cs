// Stand-in for Twitter's OAuth 1.0a and REST calls (part of the stand-in server). Every call's
// HMAC-SHA1 signature is checked with the secrets this server issued; a wrong one gets 401.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

public partial class StandInServer
{
    // request token -> secret, callback and verifier (access tokens are derived, see Derive)
    private readonly Dictionary<string, string> twitterSecrets = new Dictionary<string, string>();
    private readonly Dictionary<string, string> twitterCallbacks = new Dictionary<string, string>(), twitterVerifiers = new Dictionary<string, string>();
    private readonly HashSet<string> twitterMedia = new HashSet<string>();

    /// <summary>Worked out from the server's own secret, so the access tokens it issued stay valid after a restart.</summary>
    string Derive(string text)
    {
        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes((string)accounts["server_secret"])))
            return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").Substring(0, 16).ToLowerInvariant();
    }

    static string Encode(string value)
    {
        var sb = new StringBuilder();
        foreach (byte b in Encoding.UTF8.GetBytes(value))
        {
            char c = (char)b;
            if (char.IsLetterOrDigit(c) && c < 128 || "-._~".IndexOf(c) >= 0) sb.Append(c);
            else sb.Append('%').Append(b.ToString("X2"));
        }
        return sb.ToString();
    }

    static Answer TwitterError(int status, int code, string message)
    {
        return Ok(new JObject { ["errors"] = new JArray(new JObject { ["code"] = code, ["message"] = message }) }, status);
    }

    static string Value(Dictionary<string, string> values, string key) { return values.TryGetValue(key, out var v) ? v : null; }

    static Answer Form(string text) { return new Answer { Type = "application/x-www-form-urlencoded", Body = Encoding.UTF8.GetBytes(text) }; }

    /// <summary>The oauth_ values of a correctly signed request, or null.</summary>
    Dictionary<string, string> Verify(Call call, HttpListenerRequest request)
    {
        string header = request.Headers["Authorization"] ?? "";
        if (!header.StartsWith("OAuth ")) return null;
        var oauth = header.Substring(6).Split(',').Select(p => p.Trim().Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
            .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1].Trim('"')));
        if (!oauth.TryGetValue("oauth_signature", out var signature) || Value(oauth, "oauth_consumer_key") != (string)accounts["twitter_consumer"]["key"]) return null;
        string tokenSecret = "";
        if (oauth.TryGetValue("oauth_token", out var token))
            if (token.Contains("-access-")) tokenSecret = Derive("secret " + token);
            else lock (twitterSecrets) if (!twitterSecrets.TryGetValue(token, out tokenSecret)) return null;
        var parameters = oauth.Where(p => p.Key != "oauth_signature").Concat(call.Form.Where(p => !(request.ContentType ?? "").StartsWith("multipart")
            || request.QueryString[p.Key] != null));
        string normalized = string.Join("&", parameters.Select(p => Encode(p.Key) + "=" + Encode(p.Value)).OrderBy(p => p, StringComparer.Ordinal));
        string url = request.Url.GetLeftPart(UriPartial.Path);
        string baseString = request.HttpMethod + "&" + Encode(url) + "&" + Encode(normalized);
        using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Encode((string)accounts["twitter_consumer"]["secret"]) + "&" + Encode(tokenSecret))))
            return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString))) == signature ? oauth : null;
    }

    private Answer Twitter(Call call, HttpListenerRequest request, string path)
    {
        var me = Account("twitter");
        // Real Twitter shows the user a sign-in and approval page at this address. This stub skips
        // that page and, without checking any signature, redirects at once to the saved callback
        // with a fresh verifier.
        if (path == "/oauth/authorize")
        {
            string token = Get(call, "oauth_token");
            lock (twitterSecrets)
            {
                if (token == null || !twitterCallbacks.ContainsKey(token)) return TwitterError(401, 89, "Invalid or expired token.");
                twitterVerifiers[token] = NewToken("verifier-");
                return Redirect(twitterCallbacks[token] + "?oauth_token=" + token + "&oauth_verifier=" + twitterVerifiers[token]);
            }
        }
        var oauth = Verify(call, request);
        call.Note = oauth == null ? "bad OAuth signature" : "OAuth signature checked";
        if (oauth == null) return TwitterError(401, 32, "Could not authenticate you.");
        lock (twitterSecrets)
        {
            switch (path)
            {
                case "/oauth/request_token":
                {
                    string token = NewToken("request-"), secret = NewToken("secret-");
                    twitterSecrets[token] = secret;
                    twitterCallbacks[token] = Value(oauth, "oauth_callback");
                    return Form("oauth_token=" + token + "&oauth_token_secret=" + secret + "&oauth_callback_confirmed=true");
                }
                case "/oauth/access_token":
                {
                    string request_token = Value(oauth, "oauth_token");
                    if (request_token == null || !twitterVerifiers.TryGetValue(request_token, out var verifier) || verifier != Value(oauth, "oauth_verifier"))
                        return TwitterError(401, 89, "Invalid or expired token.");
                    twitterVerifiers.Remove(request_token);
                    twitterCallbacks.Remove(request_token);
                    string token = me["id"] + "-access-" + Derive("token " + me["id"]), secret = Derive("secret " + token);
                    return Form("oauth_token=" + token + "&oauth_token_secret=" + secret + "&user_id=" + me["id"] + "&screen_name=" + me["screen_name"]);
                }
            }
            if (!oauth.TryGetValue("oauth_token", out var access) || !access.Contains("-access-")) return TwitterError(401, 89, "Invalid or expired token.");
        }
        switch (path)
        {
            case "/1.1/account/verify_credentials.json": return Ok(TwitterUser(me));
            // Real Twitter also returns next_cursor and previous_cursor for paging. This stub
            // gives only the ids, all in one page.
            case "/1.1/friends/ids.json": return Ok(new JObject { ["ids"] = new JArray(me["friends"].Select(id => long.Parse((string)id))) });
            case "/1.1/users/show.json":
            {
                var user = accounts["twitter"].FirstOrDefault(u => (string)u["id"] == Get(call, "user_id"));
                return user == null ? TwitterError(404, 50, "User not found.") : Ok(TwitterUser((JObject)user));
            }
            case "/1.1/media/upload.json":
                if (Get(call, "media") == null) return TwitterError(400, 38, "media parameter is missing.");
                string media = NewToken("media-");
                lock (twitterMedia) twitterMedia.Add(media);
                // Real Twitter also returns media_id as a number beside media_id_string. This stub
                // gives only the string.
                return Ok(new JObject { ["media_id_string"] = media });
            case "/1.1/statuses/update.json":
                string status = Get(call, "status") ?? "";
                lock (twitterMedia) if ((Get(call, "media_ids") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Any(id => !twitterMedia.Contains(id)))
                    return TwitterError(400, 324, "The validation of media ids failed.");
                lock (posts)
                {
                    if (posts.Contains("twitter " + status)) return TwitterError(403, 187, "Status is a duplicate.");
                    posts.Add("twitter " + status);
                }
                // Real Twitter answers with the whole tweet object, including its user. This stub
                // returns only id_str, text and the media_ids string as it was sent.
                return Ok(new JObject { ["id_str"] = NewToken(""), ["text"] = status, ["media_ids"] = Get(call, "media_ids") });
        }
        return TwitterError(404, 34, "Sorry, that page does not exist.");
    }

    JObject TwitterUser(JObject user)
    {
        return new JObject { ["id"] = long.Parse((string)user["id"]), ["id_str"] = user["id"], ["screen_name"] = user["screen_name"], ["name"] = user["name"],
            ["profile_image_url"] = Url + "graph.facebook.com/" + user["id"] + "/picture" };
    }
}
