/*
 * Describes a shared file's name, extension, size in bytes and creation time, serialized as JSON
 * with these fields nested under a single "file" key.
 */
using Facebook;
using System;
using UM;

public class ShareFile
{
    public ShareFile() { }

    public int FileID { get; set; }
    public string Name { get; set; }
    public string Extension { get; set; }
    public decimal? Size { get; set; }
    public DateTime CreationDate { get; set; }

    public string toJson()
    {
        JsonObject json = Utils.convertObjectAttributesToJSON(this);
        JsonObject aggregator = new JsonObject();
        aggregator.Add("file", json);
        return aggregator.ToString();
    }
}
