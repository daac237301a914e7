/*
 * Links a user to a friend with a permission type and a status, serialized as JSON with these
 * fields nested under one "party_relationship" key.
 */
using Facebook;
using UM;

public class PartyRelationship
{
    public PartyRelationship() { }

    public int UserID { get; set; }
    public decimal FriendID { get; set; }
    public int TypePermission { get; set; }
    public string FriendStatus { get; set; }

    public string toJson()
    {
        JsonObject json = Utils.convertObjectAttributesToJSON(this);
        JsonObject aggregator = new JsonObject();
        aggregator.Add("party_relationship", json);
        return aggregator.ToString();
    }
}
