/*
 * Holds a video's length, frame size and frame rate for a file ID. toJson nests all of these
 * fields under one "video" key in the JSON it returns.
 */
using Facebook;
using System;
using UM;

/// <summary>
/// Class target for creating a new video
/// </summary>
public class ShareVideo
{
    public ShareVideo() { }

    public int VideoID { get; set; }
    public int FileID { get; set; }
    public TimeSpan Lenght { get; set; }
    public long? FrameWidth { get; set; }
    public long? FrameHeight { get; set; }
    public int? Framerate { get; set; }

    public string toJson()
    {
        JsonObject json = Utils.convertObjectAttributesToJSON(this);
        JsonObject aggregator = new JsonObject();
        aggregator.Add("video", json);
        return aggregator.ToString();
    }
}
