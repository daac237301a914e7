/*
 * Holds a quest list button and the label that shows its quest name.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestButtonStruct : MonoBehaviour {
    public Button thisButton;
    public Text btQuestName;
}
