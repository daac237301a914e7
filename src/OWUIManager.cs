using HC;
using RM;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Class: OWUIManager
/// Purpose: This class controls all of the overworld UI manager.
/// </summary>
public class OWUIManager : MonoBehaviour 
{
    // Set the panels in the Unity Editor
    public GameObject promptPanel;
    public GameObject dialoguePanel;
    public GameObject itemPanel;
    public GameObject shopPanel;
    public GameObject hudPanel;
    public GameObject hudCharacterName;
    public GameObject hudCharacterLevel;
    public GameObject hudCharacterClass;
    public GameObject hudCharacterHealth;
    public GameObject hudCharacterMana;

    public GameObject equipmentPanel;

    public GameObject choicesPanel;
    public GameObject shopContentPanel;
    public GameObject journalContentPanel;

    /// <summary>
    /// This static member holds the only instance of the OWUIManager class.
    /// </summary>
    private static OWUIManager instance;

    /// <summary>
    /// Returns the only instance of the OWUIManager.
    /// </summary>
    /// <returns>Only instance of the OWUIManager</returns>
    public static OWUIManager GetInstance()
    {
        // Check to see if there is an instance already and if not find one in the scene
        if (instance != null)
        {
            return instance;
        }
        instance = FindObjectOfType(typeof (OWUIManager)) as OWUIManager;
        return instance;
    }
    // Saves this instance in the class.
    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start () 
    {

    }
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// Changes the overworld ui for npc interaction.
    /// </summary>
    /// <param name="newState">Turn UI panels on or off</param>
    public void SetAllNPCPanels(bool newState)
    {
        SetPromptPanelState(newState);
        SetDialoguePanelState(newState);
        SetChoicesPanelState(newState);
        SetItemPanelState(newState);
        SetShopPanelState(newState);
    }
    /// <summary>
    /// Activates or deactivates the prompt panel
    /// </summary>
    /// <param name="newState">Turn UI panels on or off</param>
    public void SetPromptPanelState(bool newState)
    {
        if (promptPanel != null)
        {
            promptPanel.SetActive(newState);
        }
    }
    /// <summary>
    /// Activates or deactivates the dialogue panel
    /// </summary>
    /// <param name="newState">Turn UI panels on or off</param>
    public void SetDialoguePanelState(bool newState)
    {
        if (dialoguePanel != null)
        {
            dialoguePanel.SetActive(newState);
        }
    }
    public void SetItemPanelState(bool newState)
    {
        if (itemPanel != null)
        {
            itemPanel.SetActive(newState);
        }
    }
    public void SetShopPanelState(bool newState)
    {
        if (shopPanel != null)
        {
            shopPanel.SetActive(newState);
        }
    }

    public void SetChoicesPanelState(bool newState)
    {
        if(choicesPanel != null)
            choicesPanel.SetActive(newState);
    }

    public void SetHudPanelState(bool newState)
    {
        if (hudPanel != null)
            hudPanel.SetActive(newState);
    }

    public void SetItemFoundText(string name, int amount)
    {
        itemPanel.transform.GetChild(0).GetComponent<Text>().text =
            "You found " + amount + " " + name + "!!!";
    }

    public void SetCharacterTextInHUD(string newName, int newLevel, string newClass)
    {
        hudCharacterName.GetComponentInChildren<Text>().text = newName;
        hudCharacterLevel.GetComponentInChildren<Text>().text = newLevel.ToString();
        hudCharacterClass.GetComponentInChildren<Text>().text = newClass;
    }

    public void UpdateCharacterInformationInHUD(string characterName, int characterLevel, string characterClass,
        int maxHealth, int maxMana, int health, int mana)
    {
        SetCharacterTextInHUD(characterName, characterLevel, characterClass);
        UpdateHealthPanel(maxHealth, health);
        UpdateManaPanel(maxMana, mana);
    }

    private void UpdateManaPanel(int maxMana, int mana)
    {
        Slider manaSlider = hudCharacterMana.GetComponent<Slider>();
        manaSlider.maxValue = maxMana;
        manaSlider.value = mana;
        hudCharacterMana.transform.FindChild("MMMLabel").GetComponent<Text>().text = mana + "/" + maxMana;
    }

    private void UpdateHealthPanel(int maxHealth, int health)
    {
        Slider healthSlider = hudCharacterHealth.GetComponent<Slider>();
        healthSlider.maxValue = maxHealth;
        healthSlider.value = health;
        hudCharacterHealth.transform.FindChild("HMHLabel").GetComponent<Text>().text = health + "/" + maxHealth;

        Image background = hudCharacterHealth.transform.FindChild("Background").GetComponent<Image>();
        Image fill = hudCharacterHealth.transform.FindChild("Fill Area").FindChild("Fill").GetComponent<Image>();

        // Change color to green
        if (health == maxHealth || health > (maxHealth * 0.5))
        {
                background.color = HexConverter.RGBtoColor(0f, 100f, 0f);
                fill.color = HexConverter.RGBtoColor(50f, 205f, 50f);
        }
        // Change color to Yellow
        else if (health <= maxHealth * 0.5 && health > (maxHealth * 0.15))
        {
                background.color = HexConverter.RGBtoColor(218f, 165f, 32f);
                fill.color = HexConverter.RGBtoColor(255f, 215f, 0f);
        }
        // Change color to red
        else if (health <= maxHealth * 0.15)
        {
            background.color = HexConverter.RGBtoColor(220f, 20f, 60f);
            fill.color = HexConverter.RGBtoColor(255f, 69f, 0f);
        }
    }

    public GameObject FindEquipmentSlot(ResourceManager.ItemType itemType)
    {
        for (int i = 0; i < equipmentPanel.transform.childCount; i++)
        {
            if (equipmentPanel.transform.GetChild(i).GetComponent<OWEquipment>().equipmentItemType == itemType)
            {
                return equipmentPanel.transform.GetChild(i).gameObject;
            }
        }
        return null;
    }

}
