/*
 * Lists quests in the journal. AddQuest spawns a button per quest under the journal content panel
 * and records a story line through FileManager, and a click on that button shows the quest's
 * details via OWCharacterUIManager. RemoveQuest finds the button again by name, and ClearDisplay
 * puts back the placeholder texts.
 */
using UnityEngine;
using UnityEngine.UI;
using FM;

public class JournalManager : MonoBehaviour {
    public GameObject defaultButton;
    public GameObject questDescription;
    public GameObject questObjectiveDetails;
    private OWUIManager panelManager;
    private OWCharacterUIManager characterManager;

    private static JournalManager instance;

    public static JournalManager GetInstance()
    {
        if (instance != null)
        {
            return instance;
        }

        instance = FindObjectOfType(typeof(JournalManager)) as JournalManager;
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        panelManager = OWUIManager.GetInstance();
        characterManager = OWCharacterUIManager.GetInstance();
    }

    public void AddQuest(Quest quest)
    {
        GameObject tempButton = Instantiate(defaultButton);

        // The button is named after the quest so RemoveQuest can find it; two quests with the same
        // name give two buttons with that name.
        tempButton.name = quest.QuestName;

        QuestButtonStruct questButtonStruct = tempButton.GetComponent<QuestButtonStruct>(); // could have just got components
        questButtonStruct.btQuestName.text = quest.QuestName;

		tempButton.GetComponent<Button>().onClick.RemoveAllListeners();
		UnityEngine.Events.UnityAction action = () => { UpdateDisplay(quest); };
		tempButton.GetComponent<Button>().onClick.AddListener(action);
		tempButton.transform.SetParent(panelManager.journalContentPanel.transform);

		FileManager.AddNewStory("Started quest \"" + quest.QuestName + "\"");
    }

	public void RemoveQuest(string questName)
	{
		// The quest must have been added, since a missing name gives no child and reading
		// gameObject then fails.
		Destroy(panelManager.journalContentPanel.transform.FindChild(questName).gameObject);
	}

    private void UpdateDisplay(Quest quest)    {
        characterManager.SetQuestDetails(quest);
    }

    public void ClearDisplay()
    {
        questDescription.GetComponent<Text>().text = "Show quest details when clicked on the list.";
        questObjectiveDetails.GetComponent<Text>().text = "Display quest's objective.";
    }
}
