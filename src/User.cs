/*
 * Gathers a user's name, gender, age range and the IDs and profile pictures from three social
 * networks. toJson nests them under a "user" key. UserManager fills it from PlayerPrefs by
 * matching property names.
 */
using Facebook;
using UM;

public class User
{
    public User (){ }

    public int UserID { get; set; }

    //Name
    public string FirstName { get; set; }
    public string LastName { get; set; }

    //Personal Details
    public string Gender { get; set; }
    public string AgeRange { get; set; }

    //Facebook details
    public decimal? FacebookID { get; set; }
    public string FacebookProfilePic { get; set; }

    //Twitter details
    public decimal? TwitterID { get; set; }
    public string TwitterUsername { get; set; }
    public string TwitterProfilePic { get; set; }

    //Google details
    public decimal? GoogleID { get; set; }
    public string GoogleProfilePic { get; set; }


    public string toJson()
    {
        JsonObject json = Utils.convertObjectAttributesToJSON(this);
        JsonObject aggregator = new JsonObject();
        aggregator.Add("user", json);
        return aggregator.ToString();
    }
}
