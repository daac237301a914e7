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
        JsonObject agregator = new JsonObject();
        agregator.Add("party_relationship", json);
        return agregator.ToString();
    }
}
