/*
 * Carries one party member's friend ID, user name, social network and skill, and serializes them
 * as JSON nested under a single "party_member" key.
 */
using Facebook;
using UM;

public class PartyMember
{
    public PartyMember() { }

    public decimal FriendID { get; set; }
    public string FriendUserName { get; set; }
    public string SocialNetwork { get; set; }
    public string FriendSkill { get; set; }

    public string toJson()
    {
        JsonObject json = Utils.convertObjectAttributesToJSON(this);
        JsonObject aggregator = new JsonObject();
        aggregator.Add("party_member", json);
        return aggregator.ToString();
    }
}
