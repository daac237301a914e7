/*
 * Keeps the Twitter login in PlayerPrefs and runs every Twitter call as a Unity coroutine.
 * AccessTokenResponse is rebuilt from those PlayerPrefs on each read, and isUserAuthenticated and
 * ExecuteActionAfterLogin build on it; the latter runs Login only when no token is stored, then
 * the caller's action. Posting goes through PostTweet, then PreviewRequest, then Tweet, whose
 * result OnPostTweet turns into a message. Signed requests pass through Signed, or straight
 * through Authorization, and then Signature and Encode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Facebook;
using RM;
using UM;
using UnityEngine;
using UnityEngine.UI;

namespace UTwitter
{
    /*
     * Twitter through its REST API, every call signed with OAuth 1.0a (HMAC-SHA1). Logging in takes
     * a request token, opens the authorize page with the game service's Twitter redirect endpoint as
     * callback, polls that endpoint for the verifier and exchanges it for the access token.
     */
    public class TwitterManager : SocialNetwork
    {
        /// <summary>
        /// Has to be assigned in the Inspector: Start, Update and Disable all use it without a null
        /// check.
        /// </summary>
        public Button LogOutBt = null;
        /// <summary>
        /// Cached by Instance. Enable and Disable act on this cached object, not on this, so
        /// Instance must have run before either is called.
        /// </summary>
        private static TwitterManager twitterManager = null;

        public static TwitterManager Instance()
        {
            if (!twitterManager)
            {
                // Unity's overloaded null test also treats a destroyed manager as missing, so the
                // search runs again; FindObjectOfType looks at active objects only.
                twitterManager = FindObjectOfType(typeof(TwitterManager)) as TwitterManager;
            }
            return twitterManager;
        }

        // The kept access token, or null when no one is logged in
        public AccessTokenResponse AccessTokenResponse
        {
            get
            {
                // Only the token is tested: an empty or missing token means logged out, whatever
                // the other three keys hold.
                if (string.IsNullOrEmpty(PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_TW_ACCESS_TOKEN)))
                {
                    return null;
                }
                // A fresh object on each read, so changes written to PlayerPrefs show at the next
                // read.
                return new AccessTokenResponse
                {
                    Token = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_TW_ACCESS_TOKEN),
                    TokenSecret = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_TW_ACCESS_TOKEN_SECRET),
                    UserId = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_TW_TWITTER_ID),
                    ScreenName = PlayerPrefs.GetString(ResourceManager.PLAYER_PREFS_TW_TWITTER_USERNAME)
                };
            }
        }

        public void Enable()
        {
            twitterManager.enabled = true;
        }

        public override void Disable()
        {
            LogOutBt.gameObject.SetActive(false);
            twitterManager.enabled = false;
        }

        public void Start()
        {
            baseNamePlayerPrefsKeys = ResourceManager.TWITTER_BASE_NAME_PLAY_PREFS;
            // Clearing first keeps LogOut from being added twice if Start runs again;
            // RemoveAllListeners leaves listeners set in the Inspector in place.
            LogOutBt.onClick.RemoveAllListeners();
            LogOutBt.onClick.AddListener(LogOut);
        }

        public void Update()
        {
            ShareMenuManager menu = ShareMenuManager.Instance();
            // Checked every frame: the button shows only while a token is stored and the share
            // background panel is active in the hierarchy.
            LogOutBt.gameObject.SetActive(isUserAuthenticated() && menu.shareBgPanel.activeInHierarchy);
        }

        public bool isUserAuthenticated()
        {
            return AccessTokenResponse != null;
        }

        public override void ExecuteActionAfterLogin(Action result)
        {
            // The loading flag is raised before any branch, including the offline one.
            Notification.loading.loading = true;
            if (InternetConnection.isInternetAvailable)
            {
                if (!isUserAuthenticated())
                {
                    // The action is passed into Login and runs only when login reaches its end;
                    // every failure path in Login stops before it.
                    StartCoroutine(Login(result));
                }
                else
                {
                    result.Invoke();
                }
            }
            else
            {
                ShowGenericInternetErrorNotification();
            }
        }

        private IEnumerator Login(Action result)
        {
            var callback = new Dictionary<string, string> { { "oauth_callback", ResourceManager.TWITTER_REDIRECT_ENDPOINT } };
            // No token exists yet, so token and secret are null. The header then omits
            // oauth_token, and the signing key is the encoded consumer secret followed by "&".
            WWW requestToken = Signed("POST", ResourceManager.TWITTER_REQUEST_TOKEN_URL, callback, null, null);
            yield return requestToken;
            if (!string.IsNullOrEmpty(requestToken.error))
            {
                ShowGenericInternetErrorNotification();
                yield break;
            }
            // The request-token reply is form-encoded, holding oauth_token and oauth_token_secret;
            // a reply without oauth_token throws when it is indexed.
            var request = ParseForm(requestToken.text);
            // Opens the authorize page in the system browser; the player approves there while this
            // coroutine keeps polling.
            Utils.Open_URL(ResourceManager.TWITTER_AUTHORIZE_URL + "?oauth_token=" + request["oauth_token"]);

            string verifier = null;
            while (verifier == null)
            {
                // Each pass asks the game service for this request token's result. A JSON object
                // with oauth_verifier ends the loop, one with error ends login, and any other
                // keeps waiting; a network error also ends it.
                WWW downloader = new WWW(ResourceManager.TWITTER_REDIRECT_ENDPOINT + "?token=" + request["oauth_token"]);
                yield return downloader;
                if (!string.IsNullOrEmpty(downloader.error))
                {
                    ShowGenericInternetErrorNotification();
                    yield break;
                }
                Dictionary<string, string> json = SimpleJson.DeserializeObject<Dictionary<string, string>>(downloader.text);
                if (json.ContainsKey("oauth_verifier"))
                {
                    verifier = json["oauth_verifier"];
                }
                else if (json.ContainsKey("error"))
                {
                    GenericJsonErrorTreatment(json, "access_denied");
                    yield break;
                }
                else
                {
                    // Integer division: CHECK_INTERVAL 1000 gives a 1-second wait between polls,
                    // and a value under 1000 gives 0. The loop has no attempt limit of its own.
                    yield return new WaitForSeconds(ResourceManager.CHECK_INTERVAL / 1000);
                }
            }

            var verified = new Dictionary<string, string> { { "oauth_verifier", verifier } };
            // The verifier goes in as an oauth_ parameter, so it is sent in the header and covered
            // by the signature, which uses the request token and its secret.
            WWW accessToken = Signed("POST", ResourceManager.TWITTER_ACCESS_TOKEN_URL, verified, request["oauth_token"], request["oauth_token_secret"]);
            yield return accessToken;
            if (!string.IsNullOrEmpty(accessToken.error))
            {
                // A failed exchange is reported as access denied, not as a network error.
                AccessDenied();
                yield break;
            }
            var access = ParseForm(accessToken.text);
            // Only the token and secret are written here; the user id and screen name go through
            // SaveSocialNetworkUserInfo.
            PlayerPrefs.SetString(ResourceManager.PLAYER_PREFS_TW_ACCESS_TOKEN, access["oauth_token"]);
            PlayerPrefs.SetString(ResourceManager.PLAYER_PREFS_TW_ACCESS_TOKEN_SECRET, access["oauth_token_secret"]);
            JsonObject userInfo = new JsonObject();
            userInfo.Add("id", access["user_id"]);
            userInfo.Add("twitter_username", access["screen_name"]);
            SaveSocialNetworkUserInfo(userInfo);
            // The token is already stored when result runs, so AccessTokenResponse is non-null
            // inside it.
            result.Invoke();
        }

        // Shows the button when the kept token is still valid
        public void VerifyCredencials(Button logOutButton)
        {
            StartCoroutine(VerifyCredentials(logOutButton));
        }

        private IEnumerator VerifyCredentials(Button logOutButton)
        {
            AccessTokenResponse token = AccessTokenResponse;
            if (token == null)
            {
                logOutButton.gameObject.SetActive(false);
                yield break;
            }
            // An empty parameter dictionary means no query string and only the oauth_ values in
            // the signature.
            WWW downloader = Signed("GET", ResourceManager.TWITTER_VERIFY_CREDENTIALS_URL, new Dictionary<string, string>(), token.Token, token.TokenSecret);
            yield return downloader;
            // The button shows only if Twitter accepted the stored token; on success the profile
            // image address is saved as well.
            logOutButton.gameObject.SetActive(string.IsNullOrEmpty(downloader.error));
            if (string.IsNullOrEmpty(downloader.error))
            {
                JsonObject user = SimpleJson.DeserializeObject<JsonObject>(downloader.text);
                JsonObject userInfo = new JsonObject();
                userInfo.Add("profile_pic", user["profile_image_url"]);
                SaveSocialNetworkUserInfo(userInfo);
            }
        }

        public IEnumerator GetUserFriendsIDs(AccessTokenResponse accessToken, Action<JsonObject> callback)
        {
            var query = new Dictionary<string, string> { { "user_id", accessToken.UserId } };
            WWW downloader = Signed("GET", ResourceManager.TWITTER_FRIENDS_IDS_URL, query, accessToken.Token, accessToken.TokenSecret);
            yield return downloader;
            // The callback gets the parsed JSON, or null on any request error.
            callback(string.IsNullOrEmpty(downloader.error) ? SimpleJson.DeserializeObject<JsonObject>(downloader.text) : null);
        }

        // The friends who are game users
        public List<string> IntersectAllTwFriendsWithDbTwUsers(List<string> allTwFriends, List<string> twUsersDatabase)
        {
            // Intersect keeps the order of the first list and drops duplicates; IDs match as exact
            // strings.
            return allTwFriends.Intersect(twUsersDatabase).ToList();
        }

        public IEnumerator GetTwImage(AccessTokenResponse accessToken, string twitterID, Action<WWW> callback)
        {
            var query = new Dictionary<string, string> { { "user_id", twitterID } };
            WWW downloader = Signed("GET", ResourceManager.TWITTER_USERS_SHOW_URL, query, accessToken.Token, accessToken.TokenSecret);
            yield return downloader;
            if (!string.IsNullOrEmpty(downloader.error))
            {
                // The callback gets null when the user lookup fails.
                callback(null);
                yield break;
            }
            JsonObject user = SimpleJson.DeserializeObject<JsonObject>(downloader.text);
            // The picture itself is fetched with a plain, unsigned request. The callback gets that
            // WWW even if the download fails, so it has to check its error.
            WWW image = new WWW(user["profile_image_url"].ToString());
            yield return image;
            callback(image);
        }

        // Tweets the text, with the image file attached when one is given, after the duplicate check
        public IEnumerator PostTweet(AccessTokenResponse accessToken, Action<bool, string> callback, string text, string imagePath = null)
        {
            if (imagePath == null)
            {
                // Records a temporary request, a story for text only or a file for an image,
                // before anything is posted.
                CreateTempStoryAndRequest(text, "Twitter");
            }
            else
            {
                createTempFileAndRequest(text, imagePath, "Twitter");
            }
            // Waits one frame before the preview.
            yield return null;
            // PreviewRequest is given the posting step as a continuation, so Tweet runs only when
            // that preview invokes it; the "Image" label is passed only when there is an image.
            PreviewRequest("Twitter", () => StartCoroutine(Tweet(accessToken, callback, text, imagePath)), imagePath == null ? null : "Image");
        }

        private IEnumerator Tweet(AccessTokenResponse accessToken, Action<bool, string> callback, string text, string imagePath)
        {
            var status = new Dictionary<string, string> { { "status", text } };
            if (imagePath != null)
            {
                string boundary = "----" + Guid.NewGuid().ToString("N");
                byte[] image = System.IO.File.ReadAllBytes(imagePath);
                // The body is a single multipart part named media holding the raw file bytes,
                // closed by the boundary with a trailing "--".
                var body = new List<byte>(Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"media\"; filename=\"" + System.IO.Path.GetFileName(imagePath) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n"));
                body.AddRange(image);
                body.AddRange(Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n"));
                // Signed with an empty parameter set: multipart body fields are not part of an
                // OAuth 1.0a signature, so only the oauth_ values are signed.
                var headers = new Dictionary<string, string>
                {
                    { "Authorization", Authorization("POST", ResourceManager.TWITTER_MEDIA_UPLOAD_URL, new Dictionary<string, string>(), accessToken.Token, accessToken.TokenSecret) },
                    { "Content-Type", "multipart/form-data; boundary=" + boundary }
                };
                // Passing body bytes makes WWW send a POST.
                WWW upload = new WWW(ResourceManager.TWITTER_MEDIA_UPLOAD_URL, body.ToArray(), headers);
                yield return upload;
                if (!string.IsNullOrEmpty(upload.error))
                {
                    // On upload failure the tweet is not sent, and the callback gets false with
                    // the upload's response text.
                    callback(false, upload.text);
                    yield break;
                }
                // The uploaded media's string ID is added as media_ids, a normal status parameter,
                // so it travels in the body and is signed.
                status.Add("media_ids", SimpleJson.DeserializeObject<JsonObject>(upload.text)["media_id_string"].ToString());
            }
            WWW tweet = Signed("POST", ResourceManager.TWITTER_POST_TWEET_URL, status, accessToken.Token, accessToken.TokenSecret);
            yield return tweet;
            // Success means no transport error; the raw response goes along either way for
            // OnPostTweet to read.
            callback(string.IsNullOrEmpty(tweet.error), tweet.text);
        }

        public void OnPostTweet(bool success, string response)
        {
            if (success)
            {
                // The temporary request is kept only after a successful post.
                SaveRequest(null);
                GenericPostSuccessMessage("Tweet");
            }
            else if (response.Contains("\"code\":187"))
            {
                // A response containing Twitter's error code 187 shows the duplicate message
                // instead of the network error.
                DuplicateMessage("twitter");
            }
            else
            {
                ShowGenericInternetErrorNotification();
            }
        }

        // Tweets the message with the address of the video just uploaded to YouTube
        public void ShareTwitterYoutubeLink(string message, bool uploaded)
        {
            if (uploaded)
            {
                // The link uses the VideoID GoogleManager currently holds.
                string link = ResourceManager.YOUTUBE_VIDEO_URL + GoogleManager.Instance().VideoID;
                ExecuteActionAfterLogin(() =>
                {
                    // This path creates its own temporary request and calls Tweet directly, with
                    // no PreviewRequest step and no image.
                    RequestManager.Instance().CreateTempRequest("Twitter", message);
                    // AccessTokenResponse is read inside the action, after any login has stored
                    // the token.
                    StartCoroutine(Tweet(AccessTokenResponse, OnPostTweet, message + " " + link, null));
                });
            }
            else
            {
                GenericError("Upload video failed");
            }
        }

        #region OAuth 1.0a

        private WWW Signed(string method, string url, Dictionary<string, string> parameters, string token, string tokenSecret)
        {
            // The query or body carries only the non-oauth_ parameters; oauth_ ones go in the
            // Authorization header alone.
            var headers = new Dictionary<string, string> { { "Authorization", Authorization(method, url, parameters, token, tokenSecret) } };
            string values = string.Join("&", parameters.Where(p => !p.Key.StartsWith("oauth_")).Select(p => Encode(p.Key) + "=" + Encode(p.Value)).ToArray());
            if (method == "GET")
            {
                // For GET the parameters become the query string, left off when there are none.
                // The URL passed to Authorization has no query, as the signature base string
                // needs.
                return new WWW(values.Length > 0 ? url + "?" + values : url, null, headers);
            }
            // Any other method sends them as a form-encoded body. WWW posts whenever body bytes
            // are given, so the method name matters only for the signature.
            return new WWW(url, Encoding.UTF8.GetBytes(values), headers);
        }

        // The Authorization header: the oauth_ values with the HMAC-SHA1 signature of the request
        private static string Authorization(string method, string url, Dictionary<string, string> parameters, string token, string tokenSecret)
        {
            // Each header gets a new random nonce and the current Unix time in whole seconds; 90.7
            // seconds after the epoch gives "90".
            var oauth = new Dictionary<string, string>
            {
                { "oauth_consumer_key", ResourceManager.TWITTER_CONSUMER_KEY },
                { "oauth_nonce", Guid.NewGuid().ToString("N") },
                { "oauth_signature_method", "HMAC-SHA1" },
                { "oauth_timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString() },
                { "oauth_version", "1.0" }
            };
            // Left out for the request-token step, where no token exists.
            if (token != null)
            {
                oauth.Add("oauth_token", token);
            }
            // oauth_callback and oauth_verifier come in this way and join the header; a key
            // already present makes Add throw.
            foreach (var p in parameters.Where(p => p.Key.StartsWith("oauth_")))
            {
                oauth.Add(p.Key, p.Value);
            }
            // Concat is lazy, but Signature enumerates it before oauth_signature is added. The
            // signature therefore covers every other header value and the request parameters,
            // never itself.
            var all = oauth.Concat(parameters.Where(p => !p.Key.StartsWith("oauth_")));
            oauth.Add("oauth_signature", Signature(method, url, all, ResourceManager.TWITTER_CONSUMER_SECRET, tokenSecret));
            // Each key and value is percent-encoded and each value quoted; the pairs are joined by
            // a comma and a space after the OAuth scheme word.
            return "OAuth " + string.Join(", ", oauth.Select(p => Encode(p.Key) + "=\"" + Encode(p.Value) + "\"").ToArray());
        }

        private static string Signature(string method, string url, IEnumerable<KeyValuePair<string, string>> parameters, string consumerSecret, string tokenSecret)
        {
            // Each pair is encoded, then the whole key=value strings are sorted in ordinal order,
            // so {b: 1, a: 2} gives a=2&b=1.
            string normalized = string.Join("&", parameters.Select(p => Encode(p.Key) + "=" + Encode(p.Value)).OrderBy(p => p, StringComparer.Ordinal).ToArray());
            // Method, encoded URL and the encoded parameter string are joined by "&". The
            // normalized string is encoded a second time here, so its "=" and "&" become %3D and
            // %26.
            string baseString = method + "&" + Encode(url) + "&" + Encode(normalized);
            // The key is the encoded consumer secret, "&", then the encoded token secret; a null
            // token secret leaves the key ending in "&".
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Encode(consumerSecret) + "&" + Encode(tokenSecret ?? ""))))
            {
                // HMAC-SHA1 gives 20 bytes, which is 28 characters in Base64.
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }
        }

        // Percent-encoding of RFC 3986: all but the unreserved characters
        private static string Encode(string value)
        {
            var sb = new StringBuilder();
            // Works on UTF-8 bytes, so a character outside ASCII is encoded byte by byte: é
            // becomes %C3%A9, and a space becomes %20.
            foreach (byte b in Encoding.UTF8.GetBytes(value))
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
                {
                    sb.Append(c);
                }
                else
                {
                    // X2 writes two uppercase hex digits, as OAuth 1.0a's encoding requires.
                    sb.Append('%').Append(b.ToString("X2"));
                }
            }
            return sb.ToString();
        }

        private static Dictionary<string, string> ParseForm(string text)
        {
            // Pairs without exactly one "=" are dropped, and a repeated key makes ToDictionary
            // throw. UnescapeDataString leaves "+" as it is rather than turning it into a space.
            return text.Split('&').Select(pair => pair.Split('=')).Where(pair => pair.Length == 2)
                .ToDictionary(pair => Uri.UnescapeDataString(pair[0]), pair => Uri.UnescapeDataString(pair[1]));
        }

        #endregion
    }
}
