/*
 * Holds a shop's stock and builds its UI. Start loads items by the sibling NPC's name. When the
 * NPC sets currentInteractionState to OpenShop, Update spends one frame filling buttons and the
 * next showing the shop panel, then returns to Default. Each button calls SellItem, which trades
 * gold for one unit, fires an event by item ID, and updates or removes the button found by the
 * item's name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class Shop : MonoBehaviour {
	
	public GameObject defaultButton;
	/// <summary>
	/// Set to OpenShop by NPC.Update to start the open sequence.
	/// </summary>
	public RM.ResourceManager.InteractionState currentInteractionState{get; set;}

	List<ShopItem> itemsToSell;

	OWUIManager panelManager;
	InventoryManager inventoryManager;
	EventManager eventManager;

	void Start () {
		currentInteractionState = RM.ResourceManager.InteractionState.Default;

		itemsToSell = new List<ShopItem>();

		panelManager = OWUIManager.GetInstance();
		inventoryManager = InventoryManager.GetInstance();
		eventManager = EventManager.GetInstance();

		LoadItemsFromFile();
	}
	
	void Update () {
		switch(currentInteractionState)
		{
		case RM.ResourceManager.InteractionState.OpenShop:

			FillShop();
			
			currentInteractionState = RM.ResourceManager.InteractionState.Shopping;
			
			break;
		case RM.ResourceManager.InteractionState.Shopping:
			
			DrawShopWindow();
			
			currentInteractionState = RM.ResourceManager.InteractionState.Default;

			break;
		}	
	}

	void OnApplicationQuit(){
	}

	void DrawShopWindow()
	{
		panelManager.SetShopPanelState(true);
	}

	void LoadItemsFromFile()
	{
		itemsToSell.Clear();

		// In a shop's scene, only load it's own shop.
		itemsToSell = FM.FileManager.LoadShopItemsFromFile(GetComponent<NPC>().npcName);
	}

	/// <summary>
	/// Lets a caller replace the stock with items loaded under any file name.
	/// </summary>
	public void LoadItemsFromFile(string fileName)
	{
		itemsToSell.Clear();
		
		itemsToSell = FM.FileManager.LoadShopItemsFromFile(fileName);
	}

	void FillShop()
	{
		foreach(ShopItem shopItem in itemsToSell)
		{
			// Naming the button after the item lets SellItem find it later with GameObject.Find.
			GameObject newButton = Instantiate(defaultButton);
			newButton.name = shopItem.thisItem.Name;

			ShopItemStruct theseTexts = newButton.GetComponent<ShopItemStruct>();
			theseTexts.btName.text = shopItem.thisItem.Name;
			theseTexts.btType.text = shopItem.thisItem.ItemType.ToString();
			theseTexts.btAmount.text = shopItem.amount.ToString();
			theseTexts.btPrice.text = shopItem.price.ToString();

			// Clears runtime listeners on the copy before binding it to this loop's item.
			newButton.GetComponent<Button>().onClick.RemoveAllListeners();
			newButton.GetComponent<Button>().onClick.AddListener(
				() => 
				{ 
					SellItem(shopItem); 
				}
			);

			newButton.transform.SetParent(panelManager.shopContentPanel.transform);
		}
	}

	public void SellItem(ShopItem shopItem)
	{
		GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
		
		// Example: with 40 gold and a price of 50, it only logs. With 60 gold, gold drops to 10
		// and the stock amount drops by one.
		if(playerObject.GetComponent<OWPlayer>().Gold < shopItem.price)
		{
			Debug.Log("Not enough money.");
		}else{
			shopItem.amount--;
			
			playerObject.GetComponent<OWPlayer>().Gold -= shopItem.price;
			
			inventoryManager.AddToInventory(shopItem.thisItem);
			
			TriggerEventForItem(shopItem.thisItem.ItemID);

			// When the last unit sells, the item leaves the list, which can make isEmpty true, and
			// its button is destroyed. Otherwise the button's ItemAmount child text shows the new
			// count.
			if(shopItem.amount == 0)
			{
				itemsToSell.Remove(shopItem);
				
				Destroy(GameObject.Find(shopItem.thisItem.Name));
			}else{
				GameObject canvasElement = GameObject.Find(shopItem.thisItem.Name);			

				Transform itemAmount = canvasElement.transform.FindChild("ItemAmount");
				
				itemAmount.GetComponent<Text>().text = shopItem.amount.ToString();
				
				itemsToSell.Find(newItem => string.Equals(newItem.thisItem.Name, shopItem.thisItem.Name)).amount = shopItem.amount;
			}				
		}
	}

	public bool isEmpty(){
		if(itemsToSell.Count == 0)
		{
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Item ID 7 calls event 5, ID 10 calls event 7, and any other ID calls event 9.
	/// </summary>
	void TriggerEventForItem(int itemID)
	{
		switch(itemID)
		{
		case 7:
			eventManager.CallEvent(5);
			break;
		case 10:
			eventManager.CallEvent(7);
			break;
		default:
			eventManager.CallEvent(9);
			break;
		}
	}
}
