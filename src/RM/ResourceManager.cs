/*
 * Collects the game's constants in one static class: nine enums and read-only properties whose
 * getters rebuild their value on every read. Web-service and social addresses are composed by the
 * two private helpers from environment variables, so a variable changed while the game runs takes
 * effect at the next property read. Folder properties built on Application.dataPath depend on
 * where the build runs. Nothing here caches or holds state.
 */
using System;
using UnityEngine;

namespace RM
{
    /*
     * Every key, text, number and address the game reads, as static properties: UserManager and
     * SocialNetwork find the PlayerPrefs keys by reflection over GetProperties().
     * Addresses of the game's own web service start at GAME_SERVER_URL (default http://localhost:8080/);
     * when SOCIAL_API_URL is set, every Facebook, Twitter and Google address becomes SOCIAL_API_URL
     * followed by the real address without its scheme.
     */
    public static class ResourceManager
    {
        /// <summary>
        /// Unity serializes enum fields as their integer value, so inserting or reordering members
        /// shifts what saved scenes and prefabs hold. In Stats the zero value is Strength; the
        /// other enums begin with Default or, for StatusEffects, None.
        /// </summary>
        public enum Stats { Strength, Vitality, Agility, Reflex, Intellect, Knowledge, Attack, Defense }
        /// <summary>
        /// Default has value 0, Rational 1 and Cunning 8; the members from Muscular to Seriousness
        /// follow at 9 to 16.
        /// </summary>
        public enum PersonalityTrait { Default, Rational, Caring, Violent, Pacifist, Courageous, Reluctant, Diplomatic, Cunning,
            Muscular, Neat, Tallness, Appearance, Tempo, Hair, Sociability, Seriousness }
        public enum Alignment { Default, Lawful, Neutral, Chaotic }
        public enum Background { Default, Wanderer, Hero, Rebel, Scholar, Avatar }
        /// <summary>
        /// Neutralizer and Potion both set KeyItem, value 3.
        /// </summary>
        public enum ItemType { Default, Weapon, SndWeapon, KeyItem, Gold }
        public enum WeaponAttacks { Default, Slash, Pierce, Swing, Thrust }
        /// <summary>
        /// None is 0 and so the value of an unset field; Default is 1, a separate member.
        /// </summary>
        public enum StatusEffects { None, Default, Bleeding, Lightning, Poison }
        public enum CombatState { Default, StartTurn, Moving, Attacking, Returning, EndTurn }
        public enum InteractionState { Default, Prompt, Talking, OpenShop, Shopping }

        /// <summary>
        /// Builds a game-service address from a path given without a leading slash.
        /// </summary>
        private static string Game(string path)
        {
            // Read on every call, so no restart is needed after the variable changes.
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            // An unset or empty GAME_SERVER_URL falls back to the local default. Otherwise all
            // trailing slashes are trimmed and exactly one is added, so a server value ending in
            // "/", "//" or nothing all yield server + "/" + path, e.g. server + "/user/create".
            return (string.IsNullOrEmpty(server) ? "http://localhost:8080/" : server.TrimEnd('/') + "/") + path;
        }

        /// <summary>
        /// Rewrites a third-party address to go through the SOCIAL_API_URL prefix. It is used by
        /// the internet check as well as the social request addresses, but not by the bare Google
        /// host, the YouTube scope or the watch-link base.
        /// </summary>
        private static string Social(string address)
        {
            string social = Environment.GetEnvironmentVariable("SOCIAL_API_URL");
            return string.IsNullOrEmpty(social) ? address : social.TrimEnd('/') + "/" + address.Substring(address.IndexOf("://") + 3);
        }

        /// <summary>
        /// Searches the scene on every read and returns a new array of the active objects tagged
        /// Enemy, which is empty rather than null when there are none.
        /// </summary>
        public static GameObject[] LevelEnemies { get { return GameObject.FindGameObjectsWithTag("Enemy"); } }

        // Files and folders
        public static string GAMELOG_FOLDER { get { return Application.dataPath + "/GameLog/"; } }
        /// <summary>
        /// A bare file name. The folder above already ends with a slash, so plain concatenation
        /// gives dataPath + "/GameLog/gamelog.json".
        /// </summary>
        public static string GAMELOG_FILE { get { return "gamelog.json"; } }
        public static string PARTY_FOLDER { get { return Application.dataPath + "/Party/"; } }
        public static string PARTY_FILE { get { return "party.json"; } }
        /// <summary>
        /// Unlike the game-log and party folders, the screenshot and video folders carry no base
        /// path, only leading and trailing slashes, so a base has to be put in front of them.
        /// </summary>
        public static string SCREEN_FOLDER { get { return "/Screenshots/"; } }
        public static string SCREEN_FILE_NAME { get { return "screenshot"; } }
        /// <summary>
        /// Extensions include their leading dot, the form Path.GetExtension returns and
        /// Utils.CheckIfIsImage compares against.
        /// </summary>
        public static string SCREEN_EXTENSION { get { return ".png"; } }
        public static string VIDEO_FOLDER { get { return "/Videos/"; } }
        public static string VIDEO_FILE_NAME { get { return "video"; } }
        public static string VIDEO_EXTENSION { get { return ".mp4"; } }
        /// <summary>
        /// Folder for the FFmpeg native libraries inside the build's data folder.
        /// </summary>
        public static string FFMPEG_LIB { get { return Application.dataPath + "/Plugins/"; } }

        // Video
        public static int VIDEO_WIDTH { get { return 640; } }
        /// <summary>
        /// 640 by 360 keeps a 16:9 frame.
        /// </summary>
        public static int VIDEO_HEIGHT { get { return 360; } }
        public static int VIDEO_FRAME_RATE { get { return 25; } }
        public static int VIDEO_BIT_RATE { get { return 400000; } }
        /// <summary>
        /// 25 frames a second for 60 seconds for 15 minutes gives 22,500 frames, a 15-minute cap at
        /// 25 fps. The 25 is written out here, so changing VIDEO_FRAME_RATE alone changes how long
        /// the cap lasts.
        /// </summary>
        public static int VIDEO_MAX_FRAMES { get { return 25 * 60 * 15; } }

        // Texts and layout
        public static string SUBMENU_HISTORY_TITLE { get { return "Game Log"; } }
        public static string SUBMENU_SCREEN_TITLE { get { return "Screenshots"; } }
        public static string SUBMENU_VIDEOCLIP_TITLE { get { return "Video Clips"; } }
        public static string ADD_STORY_PLACE_HOLDER_TEXT { get { return "Write your story..."; } }
        public static string OPTIONAL_STORY_PLACE_HOLDER_TEXT { get { return "Add a message (optional)"; } }
        public static string OPTIONAL_VIDEO_PLACE_HOLDER_TEXT { get { return "Add a video description (optional)"; } }
        /// <summary>
        /// Starts with a space, so appending it to a message leaves a gap before the hashtag.
        /// </summary>
        public static string TWITTER_PROFILE { get { return " #RPGGame"; } }
        public static string GOOGLE_GAME_INFO { get { return "Played in the game"; } }
        public static int BOX_WIDTH { get { return 100; } }
        public static int ORDERS_BAR_HEIGHT { get { return 100; } }
        /// <summary>
        /// Milliseconds between polls. TwitterManager's login loop waits CHECK_INTERVAL / 1000
        /// seconds in integer arithmetic, so 1000 gives 1 second, 2500 gives 2 and anything under
        /// 1000 gives 0.
        /// </summary>
        public static int CHECK_INTERVAL { get { return 1000; } }

        // PlayerPrefs keys
        public static string FACEBOOK_BASE_NAME_PLAY_PREFS { get { return "PLAYER_PREFS_FB"; } }
        /// <summary>
        /// Each network's per-user keys below start with its base name;
        /// PLAYER_PREFS_TW_ACCESS_TOKEN, for example, begins with PLAYER_PREFS_TW. The party keys
        /// begin PLAYER_PREFS_PARTY_ and share no network's prefix. TwitterManager.Start takes this
        /// Twitter base name.
        /// </summary>
        public static string TWITTER_BASE_NAME_PLAY_PREFS { get { return "PLAYER_PREFS_TW"; } }
        public static string GOOGLE_BASE_NAME_PLAY_PREFS { get { return "PLAYER_PREFS_GOOGLE"; } }
        /// <summary>
        /// Every key string here equals its property's name. PlayerPrefs looks entries up by the
        /// string alone, so changing one leaves values already saved under the old key unread.
        /// </summary>
        public static string PLAYER_PREFS_USER_ID { get { return "PLAYER_PREFS_USER_ID"; } }
        public static string PLAYER_PREFS_FB_ACCESS_TOKEN { get { return "PLAYER_PREFS_FB_ACCESS_TOKEN"; } }
        public static string PLAYER_PREFS_FB_FIRST_NAME { get { return "PLAYER_PREFS_FB_FIRST_NAME"; } }
        public static string PLAYER_PREFS_FB_LAST_NAME { get { return "PLAYER_PREFS_FB_LAST_NAME"; } }
        public static string PLAYER_PREFS_FB_GENDER { get { return "PLAYER_PREFS_FB_GENDER"; } }
        public static string PLAYER_PREFS_FB_AGE_RANGE { get { return "PLAYER_PREFS_FB_AGE_RANGE"; } }
        public static string PLAYER_PREFS_FB_FACEBOOK_ID { get { return "PLAYER_PREFS_FB_FACEBOOK_ID"; } }
        public static string PLAYER_PREFS_FB_FACEBOOK_PROFILE_PIC { get { return "PLAYER_PREFS_FB_FACEBOOK_PROFILE_PIC"; } }
        /// <summary>
        /// TwitterManager writes the access token and secret under these two keys after login and
        /// reads them back to sign every call; an empty token key means logged out.
        /// </summary>
        public static string PLAYER_PREFS_TW_ACCESS_TOKEN { get { return "PLAYER_PREFS_TW_ACCESS_TOKEN"; } }
        public static string PLAYER_PREFS_TW_ACCESS_TOKEN_SECRET { get { return "PLAYER_PREFS_TW_ACCESS_TOKEN_SECRET"; } }
        public static string PLAYER_PREFS_TW_FIRST_NAME { get { return "PLAYER_PREFS_TW_FIRST_NAME"; } }
        public static string PLAYER_PREFS_TW_TWITTER_ID { get { return "PLAYER_PREFS_TW_TWITTER_ID"; } }
        public static string PLAYER_PREFS_TW_TWITTER_USERNAME { get { return "PLAYER_PREFS_TW_TWITTER_USERNAME"; } }
        public static string PLAYER_PREFS_TW_TWITTER_PROFILE_PIC { get { return "PLAYER_PREFS_TW_TWITTER_PROFILE_PIC"; } }
        public static string PLAYER_PREFS_GOOGLE_ACCESS_TOKEN { get { return "PLAYER_PREFS_GOOGLE_ACCESS_TOKEN"; } }
        public static string PLAYER_PREFS_GOOGLE_REFRESH_TOKEN { get { return "PLAYER_PREFS_GOOGLE_REFRESH_TOKEN"; } }
        public static string PLAYER_PREFS_GOOGLE_FIRST_NAME { get { return "PLAYER_PREFS_GOOGLE_FIRST_NAME"; } }
        public static string PLAYER_PREFS_GOOGLE_LAST_NAME { get { return "PLAYER_PREFS_GOOGLE_LAST_NAME"; } }
        public static string PLAYER_PREFS_GOOGLE_GENDER { get { return "PLAYER_PREFS_GOOGLE_GENDER"; } }
        public static string PLAYER_PREFS_GOOGLE_GOOGLE_ID { get { return "PLAYER_PREFS_GOOGLE_GOOGLE_ID"; } }
        public static string PLAYER_PREFS_GOOGLE_GOOGLE_PROFILE_PIC { get { return "PLAYER_PREFS_GOOGLE_GOOGLE_PROFILE_PIC"; } }
        public static string PLAYER_PREFS_PARTY_FB { get { return "PLAYER_PREFS_PARTY_FB"; } }
        public static string PLAYER_PREFS_PARTY_TW { get { return "PLAYER_PREFS_PARTY_TW"; } }
        public static string PLAYER_PREFS_SETTINGS_PARTY_ON { get { return "PLAYER_PREFS_SETTINGS_PARTY_ON"; } }
        public static string DUPLICATE_REQUEST_PERMISSION { get { return "DUPLICATE_REQUEST_PERMISSION"; } }
        public static string TWITTER_PERMISSION_YOUTUBE { get { return "TWITTER_PERMISSION_YOUTUBE"; } }

        // The game's web service
        public static string SECRET_KEY_DATABASE { get { return "game-service-key"; } }
        /// <summary>
        /// Every game-service address goes through Game, so GAME_SERVER_URL moves all of them
        /// together.
        /// </summary>
        public static string USER_CREATE_URL { get { return Game("user/create"); } }
        public static string USER_UPDATE_URL { get { return Game("user/update"); } }
        public static string USER_EXISTS_URL { get { return Game("user/exists"); } }
        public static string FB_USER_EXISTS_URL { get { return Game("user/exists/facebook"); } }
        public static string TWITTER_USER_EXISTS_URL { get { return Game("user/exists/twitter"); } }
        public static string GOOGLE_USER_EXISTS_URL { get { return Game("user/exists/google"); } }
        public static string USER_FB_PROFILE_URL { get { return Game("user/facebook/picture"); } }
        public static string USER_GET_TW_IDS_URL { get { return Game("user/twitter/ids"); } }
        public static string USER_UPDATE_FB_IMAGE { get { return Game("user/facebook/picture/update"); } }
        public static string USER_UPDATE_TW_IMAGE { get { return Game("user/twitter/picture/update"); } }
        public static string STORY_CREATE_URL { get { return Game("story/create"); } }
        public static string FILE_CREATE_URL { get { return Game("file/create"); } }
        public static string IMAGE_CREATE_URL { get { return Game("image/create"); } }
        public static string VIDEO_CREATE_URL { get { return Game("video/create"); } }
        public static string REQUEST_CREATE_URL { get { return Game("request/create"); } }
        public static string DUPLICATE_REQUEST_STORY_URL { get { return Game("request/duplicate/story"); } }
        public static string DUPLICATE_REQUEST_FILE_URL { get { return Game("request/duplicate/file"); } }
        public static string PARTY_MEMBER_CREATE_URL { get { return Game("party/member/create"); } }
        public static string PARTY_RELATIONSHIP_CREATE_URL { get { return Game("party/relationship/create"); } }
        public static string PARTY_RELATIONSHIP_CHANGE_FRIEND_STATUS_URL { get { return Game("party/relationship/status/change"); } }
        public static string PARTY_RELATIONSHIP_GET_FRIEND_STATUS_URL { get { return Game("party/relationship/status"); } }
        public static string PARTY_RELATIONSHIP_CHANGE_FRIEND_PERMISSION_URL { get { return Game("party/relationship/permission/change"); } }
        public static string PARTY_RELATIONSHIP_GET_FRIEND_PERMISSION_URL { get { return Game("party/relationship/permission"); } }
        /// <summary>
        /// The OAuth redirect endpoints are on the game service, not the provider. TwitterManager
        /// sends the Twitter one as oauth_callback and then polls it with the request token to
        /// collect the verifier.
        /// </summary>
        public static string FACEBOOK_REDIRECT_ENDPOINT { get { return Game("oauth/facebook"); } }
        public static string GOOGLE_REDIRECT_ENDPOINT { get { return Game("oauth/google"); } }
        public static string TWITTER_REDIRECT_ENDPOINT { get { return Game("oauth/twitter"); } }

        // Facebook
        public static string FACEBOOK_APP_ID { get { return "game-facebook-app"; } }
        /// <summary>
        /// Comma-separated permission list sent with the Facebook login request.
        /// </summary>
        public static string FACEBOOK_SCOPE { get { return "public_profile,user_friends,publish_actions"; } }
        public static string FACEBOOK_REQUEST_TOKEN_URL { get { return Social("https://www.facebook.com/dialog/oauth"); } }
        /// <summary>
        /// Ends with a slash, and Social keeps everything after the scheme, so the slash survives
        /// the rewrite.
        /// </summary>
        public static string FACEBOOK_GRAPH_API_URL { get { return Social("https://graph.facebook.com/"); } }
        /// <summary>
        /// A path with a query asking for a 100 by 100 profile picture; it starts with a slash.
        /// </summary>
        public static string FACEBOOK_IMAGE_PROFILE_SETTINGS { get { return "/picture?width=100&height=100"; } }

        // Twitter
        public static string TWITTER_CONSUMER_KEY { get { return "game-twitter-consumer"; } }
        /// <summary>
        /// The consumer secret is the first half of the HMAC-SHA1 key in TwitterManager.Signature;
        /// the consumer key travels in every Authorization header.
        /// </summary>
        public static string TWITTER_CONSUMER_SECRET { get { return "game-twitter-consumer-secret"; } }
        /// <summary>
        /// TwitterManager signs requests against the address as returned here, so with
        /// SOCIAL_API_URL set the signature base string holds the rewritten address rather than
        /// Twitter's own.
        /// </summary>
        public static string TWITTER_REQUEST_TOKEN_URL { get { return Social("https://api.twitter.com/oauth/request_token"); } }
        public static string TWITTER_AUTHORIZE_URL { get { return Social("https://api.twitter.com/oauth/authorize"); } }
        public static string TWITTER_ACCESS_TOKEN_URL { get { return Social("https://api.twitter.com/oauth/access_token"); } }
        public static string TWITTER_VERIFY_CREDENTIALS_URL { get { return Social("https://api.twitter.com/1.1/account/verify_credentials.json"); } }
        public static string TWITTER_FRIENDS_IDS_URL { get { return Social("https://api.twitter.com/1.1/friends/ids.json"); } }
        public static string TWITTER_USERS_SHOW_URL { get { return Social("https://api.twitter.com/1.1/users/show.json"); } }
        public static string TWITTER_POST_TWEET_URL { get { return Social("https://api.twitter.com/1.1/statuses/update.json"); } }
        /// <summary>
        /// Media uploads use a different host from the other Twitter calls; through Social that
        /// host becomes the first path segment after the prefix.
        /// </summary>
        public static string TWITTER_MEDIA_UPLOAD_URL { get { return Social("https://upload.twitter.com/1.1/media/upload.json"); } }

        // Google and YouTube
        public static string GOOGLE_APP_ID { get { return "game-google-client"; } }
        public static string GOOGLE_APP_SECRET { get { return "game-google-secret"; } }
        /// <summary>
        /// A bare host with no scheme, not passed through Social, so it stays unchanged when
        /// SOCIAL_API_URL is set.
        /// </summary>
        public static string GOOGLE_HOST_API { get { return "www.googleapis.com"; } }
        public static string GOOGLE_RESPONSE_TYPE { get { return "code"; } }
        /// <summary>
        /// With the code response type, offline access asks Google's OAuth for a refresh token
        /// besides the access token.
        /// </summary>
        public static string GOOGLE_ACCESS_TYPE { get { return "offline"; } }
        /// <summary>
        /// An OAuth scope name rather than a request address, and so left outside Social.
        /// </summary>
        public static string YOUTUBE_SCOPE { get { return "https://www.googleapis.com/auth/youtube.upload"; } }
        public static string GOOGLE_REQUEST_TOKEN_URL { get { return Social("https://accounts.google.com/o/oauth2/auth"); } }
        public static string GOOGLE_TOKEN_ENDPOINT { get { return Social("https://www.googleapis.com/oauth2/v4/token"); } }
        public static string GOOGLE_TOKEN_INFO { get { return Social("https://www.googleapis.com/oauth2/v3/tokeninfo"); } }
        public static string GOOGLE_USER_INFO { get { return Social("https://www.googleapis.com/oauth2/v3/userinfo"); } }
        public static string GOOGLE_POST_URL { get { return Social("https://www.googleapis.com/plus/v1/people/me/activities"); } }
        public static string YOUTUBE_UPLOAD_URL { get { return Social("https://www.googleapis.com/upload/youtube/v3/videos"); } }
        /// <summary>
        /// Upload type and parts for the YouTube upload request: a resumable upload sending the
        /// video's snippet and status.
        /// </summary>
        public static string YOUTUBE_UPLOAD_TYPE { get { return "resumable"; } }
        public static string YOUTUBE_UPLOAD_PART { get { return "snippet,status"; } }
        /// <summary>
        /// Kept outside Social. TwitterManager.ShareTwitterYoutubeLink appends the video ID to this
        /// base, so the tweeted link is the public watch address even when SOCIAL_API_URL is set.
        /// </summary>
        public static string YOUTUBE_VIDEO_URL { get { return "https://www.youtube.com/watch?v="; } }

        // The internet check
        public static string INTERNET_CHECK_URL { get { return Social("http://google.com"); } }
    }
}
