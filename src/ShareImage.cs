/*
 * Holds an image's pixel size, its "WxH" dimension text and its bit depth, linked to a file ID.
 * toJson nests these fields under an "image" key.
 */
using Facebook;
using UM;

public class ShareImage
{
    public ShareImage() { }

    public int ImageID { get; set; }
    public int? FileID { get; set; }
    public string Dimension { get; set; }
    public int? Width { get; set; }
    public int? Height { get; set; }
    public int? Bit_depth { get; set; }

    public string toJson()
    {
        JsonObject json = Utils.convertObjectAttributesToJSON(this);
        JsonObject aggregator = new JsonObject();
        aggregator.Add("image", json);
        return aggregator.ToString();
    }
}
