// Stand-in for the Facebook C# SDK's FacebookClient (not the SDK's code): calls the Graph API over
// HTTP with the access token. The Graph address is https://graph.facebook.com, or SOCIAL_API_URL
// followed by graph.facebook.com when that setting is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Facebook
{
    public class FacebookApiException : Exception
    {
        public FacebookApiException(string message) : base(message) { }
    }

    public class FacebookMediaObject
    {
        private byte[] value;
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public FacebookMediaObject SetValue(byte[] value) { this.value = value; return this; }
        public byte[] GetValue() { return value; }
    }

    public class FacebookClient
    {
        private readonly string accessToken;

        public FacebookClient(string accessToken) { this.accessToken = accessToken; }

        private static string GraphUrl
        {
            get
            {
                string social = Environment.GetEnvironmentVariable("SOCIAL_API_URL");
                return string.IsNullOrEmpty(social) ? "https://graph.facebook.com" : social.TrimEnd('/') + "/graph.facebook.com";
            }
        }

        private string Address(string path)
        {
            return GraphUrl + path + (path.Contains("?") ? "&" : "?") + "access_token=" + Uri.EscapeDataString(accessToken ?? "");
        }

        public object Get(string path) { return Send((HttpWebRequest)WebRequest.Create(Address(path))); }

        /// <summary>Posts the parameters, as multipart when a media object is among them.</summary>
        public object Post(string path, object parameters)
        {
            var request = (HttpWebRequest)WebRequest.Create(Address(path));
            request.Method = "POST";
            // Only an IDictionary<string, object> is read here; any other parameters object, such
            // as an anonymous object, is swapped for an empty form. The SDK's client also reads
            // the properties of such objects.
            var values = parameters as IDictionary<string, object> ?? new Dictionary<string, object>();
            byte[] body;
            if (values.Values.Any(v => v is FacebookMediaObject))
            {
                string boundary = "----" + Guid.NewGuid().ToString("N");
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                var ms = new MemoryStream();
                foreach (var p in values)
                {
                    var media = p.Value as FacebookMediaObject;
                    string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + p.Key + "\""
                        + (media != null ? "; filename=\"" + media.FileName + "\"\r\nContent-Type: " + media.ContentType : "") + "\r\n\r\n";
                    Write(ms, Encoding.UTF8.GetBytes(head));
                    Write(ms, media != null ? media.GetValue() : Encoding.UTF8.GetBytes(Convert.ToString(p.Value)));
                    Write(ms, Encoding.UTF8.GetBytes("\r\n"));
                }
                Write(ms, Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
                body = ms.ToArray();
            }
            else
            {
                request.ContentType = "application/x-www-form-urlencoded";
                body = Encoding.UTF8.GetBytes(string.Join("&", values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(Convert.ToString(p.Value)))));
            }
            request.ContentLength = body.Length;
            using (var s = request.GetRequestStream()) s.Write(body, 0, body.Length);
            return Send(request);
        }

        private static void Write(Stream s, byte[] bytes) { s.Write(bytes, 0, bytes.Length); }

        /// <summary>Reads Graph's answer; an error in Graph's shape becomes an exception carrying its message and code.</summary>
        private static object Send(HttpWebRequest request)
        {
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
            string text;
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream())) text = reader.ReadToEnd();
            object json = SimpleJson.DeserializeObject(text);
            // Every Graph error becomes a FacebookApiException here, with the type and code only
            // inside the message. The SDK throws FacebookOAuthException for errors of type
            // OAuthException and exposes the type and code as properties.
            if (json is JsonObject o && o.ContainsKey("error") && o["error"] is JsonObject error)
                throw new FacebookApiException("(" + error["type"] + " - #" + error["code"] + ") " + error["message"]);
            return json;
        }
    }
}
