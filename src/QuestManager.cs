using UnityEngine;

// Holds the quest objects the events switch on
public class QuestManager : MonoBehaviour {
	public GameObject quest004TreasureChest;

	private static QuestManager instance;

	public static QuestManager GetInstance() {
		if (instance != null) {
			return instance;
		}

		instance = FindObjectOfType(typeof(QuestManager)) as QuestManager;

		return instance;
	}

	void Awake() {
		instance = this;
	}
}
