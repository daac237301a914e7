using Facebook;
using System;
using UM;

public class ShareStory
{
    public ShareStory() { }

    public int StoryID { get; set; }
    public string Description { get; set; }
    public DateTime StoryDate { get; set; }

    public string toJson()
    {
        JsonObject json = Utils.convertObjectAttributesToJSON(this);
        JsonObject agregator = new JsonObject();
        agregator.Add("story", json);
        return agregator.ToString();
    }
}
