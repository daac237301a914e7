// Stand-in for the Unity engine (not Unity's code): Application, PlayerPrefs kept in a file,
// Resources, textures and sprites, and WWW/WWWForm over real HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Unity's dataPath is a read-only property that the player sets. Here it is a writable
        /// field under the temp folder.
        /// </summary>
        public static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        /// <summary>
        /// Unity keeps persistentDataPath in a per-user platform folder apart from dataPath. Here
        /// it sits inside dataPath.
        /// </summary>
        public static string persistentDataPath { get { return dataPath + "/persistent"; } }
        public static string loadedLevelName { get; internal set; }
        /// <summary>
        /// This is a fixed value, while Unity reports the device's actual network state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void LoadLevel(string name) { Engine.pendingScene = name; Engine.pendingOperation = null; }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            // Progress stays fixed at 0.9 here, while Unity's value rises as the scene loads.
            var op = new AsyncOperation { progress = 0.9f, allowSceneActivation = true };
            Engine.pendingScene = name;
            Engine.pendingOperation = op;
            return op;
        }

        public static void Quit() { Engine.Quit(); }

        /// <summary>A renderer is not rebuilt: at the end of the frame, as Unity, writes a blank PNG of the screen's size.</summary>
        public static void CaptureScreenshot(string path, int superSize = 1)
        {
            Engine.endOfFrame.Add(() => WriteBlankPng(path, superSize));
        }

        private static void WriteBlankPng(string path, int superSize)
        {
            using (var bitmap = new System.Drawing.Bitmap(Screen.width * superSize, Screen.height * superSize))
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                g.Clear(System.Drawing.Color.Black);
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        /// <summary>Plays the browser: fetches the address, following redirects, as a user who approves every dialog.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Browser opens " + url);
            new Thread(() =>
            {
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.AllowAutoRedirect = true;
                    using (var response = (HttpWebResponse)request.GetResponse())
                        Debug.Log("Browser shows " + response.ResponseUri + " (" + (int)response.StatusCode + ")");
                }
                catch (Exception e) { Debug.LogWarning("Browser: " + e.Message); }
            }) { IsBackground = true }.Start();
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Unity returns a device identifier it builds itself. This stub returns the machine name.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                }
                return values;
            }
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        private static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

        /// <summary>Forgets what was read, so the file is read again (the player calls it when the data folder changes).</summary>
        public static void Reload() { values = null; }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }

        /// <summary>
        /// Each set writes the file at once, while Unity writes PlayerPrefs to disk only on Save or
        /// on quit.
        /// </summary>
        private static void Set(string key, string value) { Values[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Loads a text asset from the data folder's Resources, or null when there is none.</summary>
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
            // Only text assets stored as .txt files are found, and any other type gives null.
            // Unity's Resources.Load handles every asset type.
            return type == typeof(TextAsset) && File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        internal byte[] data;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the image size from PNG or JPEG bytes; a failed load leaves Unity's 8x8 error texture.</summary>
        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            try
            {
                using (var image = System.Drawing.Image.FromStream(new MemoryStream(bytes)))
                {
                    width = image.Width;
                    height = image.Height;
                    return true;
                }
            }
            catch (Exception)
            {
                width = 8;
                height = 8;
                return false;
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The rect, pivot and pixelsPerUnit are ignored here, while Unity uses them to cut and
            // place the sprite.
            return new Sprite { texture = texture, name = texture == null ? "" : texture.name };
        }
    }

    public class WWWForm
    {
        private readonly List<string> fields = new List<string>();
        public void AddField(string fieldName, string value) { fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? "")); }
        public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }

    /// <summary>Real HTTP on a worker thread: GET, or POST when data is given (a method override header is honoured).</summary>
    public class WWW : YieldInstruction, IDisposable
    {
        private volatile bool done;
        private byte[] body = new byte[0];
        public string url { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public bool isDone { get { return done; } }
        public string text { get { return Encoding.UTF8.GetString(body); } }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8) { name = url };
                t.LoadImage(body);
                return t;
            }
        }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            new Thread(() => Fetch(postData, headers ?? new Dictionary<string, string>())) { IsBackground = true }.Start();
        }

        private void Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.AllowAutoRedirect = false;
                string method = postData != null || headers.ContainsKey("X-HTTP-Method-Override") ? "POST" : "GET";
                request.Method = method;
                if (postData != null) request.ContentType = "application/x-www-form-urlencoded";
                foreach (var h in headers)
                {
                    if (h.Key == "Content-Type") request.ContentType = h.Value;
                    else if (h.Key == "Host" || h.Key == "Content-Length") continue;
                    else request.Headers[h.Key] = h.Value;
                }
                if (method == "POST")
                {
                    byte[] payload = postData ?? new byte[0];
                    request.ContentLength = payload.Length;
                    using (var s = request.GetRequestStream()) s.Write(payload, 0, payload.Length);
                }
                HttpWebResponse response;
                try { response = (HttpWebResponse)request.GetResponse(); }
                catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
                using (response)
                {
                    var ms = new MemoryStream();
                    using (var s = response.GetResponseStream()) s.CopyTo(ms);
                    body = ms.ToArray();
                    var headersRead = new Dictionary<string, string>();
                    foreach (string key in response.Headers.AllKeys) headersRead[key.ToUpperInvariant()] = response.Headers[key];
                    int code = (int)response.StatusCode;
                    headersRead["STATUS"] = "HTTP/1.1 " + code + " " + response.StatusDescription;
                    responseHeaders = headersRead;
                    if (code < 200 || code > 299) error = code + " " + response.StatusDescription;
                }
            }
            catch (Exception)
            {
                error = "couldn't connect to host";
            }
            done = true;
        }

        public void Dispose() { }
    }
}
