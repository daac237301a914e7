// Stand-in for Twitter's OAuth 1.0a and REST calls (part of the stand-in server).
using System.Net;
using Newtonsoft.Json.Linq;

public partial class StandInServer
{
    private Answer Twitter(Call call, HttpListenerRequest request, string path)
    {
        return Ok(new JObject { ["errors"] = new JArray(new JObject { ["code"] = 34, ["message"] = "Sorry, that page does not exist." }) }, 404);
    }
}
