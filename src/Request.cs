/*
 * Holds one share request: the user, device, social network, a story or file reference, a
 * description and a URL. toJson nests these fields under a "request" key.
 */
using Facebook;
using UM;

public class Request
{
    public Request (){ }

    public int RequestID { get; set; }
    public int UserID { get; set; }
    public string DeviceUI { get; set; }
    public string SocialNetwork { get; set; }
    public int? FileID { get; set; }
    public int? StoryID { get; set; }
    public string Description { get; set; }
    public string URL { get; set; }

    public string toJson()
    {
        JsonObject json = Utils.convertObjectAttributesToJSON(this);
        JsonObject aggregator = new JsonObject();
        aggregator.Add("request", json);
        return aggregator.ToString();
    }
}
