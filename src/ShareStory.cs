/*
 * Holds a story's description and date. toJson serializes them with the story ID under a single
 * "story" key.
 */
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
        JsonObject aggregator = new JsonObject();
        aggregator.Add("story", json);
        return aggregator.ToString();
    }
}
