/*
 * Builds currentStory from the story entry that FileManager finds by description, then posts it to
 * the server and passes the new story ID to a callback. CreateTempStory always replaces
 * currentStory first, so a missing entry leaves an empty story rather than the previous one.
 */
using Facebook;
using FM;
using RM;
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class StoryManager : BaseDbManager
{
    private static StoryManager Manager;
    public ShareStory currentStory { get; set; }
    public StoryManager() { }
    public static StoryManager Instance()
    {
        if (!Manager)
        {
            Manager = FindObjectOfType(typeof(StoryManager)) as StoryManager;
            if (!Manager)
            {
                Debug.LogError("There needs to be one active StoryManager script on a GameObject in your scene.");
            }
        }

        return Manager;
    }

    public void CreateTempStory(string descriptionStory)
    {
        currentStory = new ShareStory();
        JsonObject gamelog = FileManager.GetStoryByDescription(descriptionStory);
        
        if(gamelog == null)
        {
            Debug.LogError("Failed to create temp story. Story does not exists in the gamelog");
            return;
        }
        
        if (gamelog.ContainsKey("description"))
        {
            string description = gamelog["description"].ToString();
            currentStory.Description = description;
        }

        if (gamelog.ContainsKey("date"))
        {
            string storyDate = gamelog["date"].ToString();
            // ParseExact with the invariant culture accepts only two-digit day, month, hour,
            // minute and second and a four-digit year, in exactly this layout. Any other text
            // throws FormatException.
            currentStory.StoryDate = DateTime.ParseExact(storyDate, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }
        else
        {
            // A missing date is only logged, and StoryDate stays at DateTime.MinValue.
            Debug.LogError("Failed to create temp story. Empty date");
        }

    }

    public IEnumerator SaveStory(Action<int> id)
    {
        yield return StartCoroutine(SaveObjectAndFindIDInt("story", currentStory.toJson(), ResourceManager.STORY_CREATE_URL, id));
    }

}
