/*
 * Plain data for one shop entry: the wrapped Item plus stock amount, unit price, an optional GUI
 * skin and a line position. Each constructor creates a new Item and sets only its name and type.
 * The parameterless constructor leaves the numbers at zero and the skin null.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem {

	public Item thisItem{ get; set; }
	public int amount{ get; set; }
	public int price{ get; set; }
	public GUISkin itemSkin{get; set;}
	public int linePos{ get; set; }

	public ShopItem()
	{
		this.thisItem = new Item();
		this.amount = 0;
		this.price = 0;
		this.linePos = 0;
	}

	public ShopItem(string newItemName, RM.ResourceManager.ItemType newItemType, int newAmount, int newPrice, int newLinePos)
	{
		this.thisItem = new Item();
		this.thisItem.Name = newItemName;
		this.thisItem.ItemType = newItemType;
		this.amount = newAmount;
		this.price = newPrice;
		this.linePos = newLinePos;
	}

	public ShopItem(string newItemName, RM.ResourceManager.ItemType newItemType, int newAmount, int newPrice, int newLinePos, GUISkin newGUISkin)
	{
		this.thisItem = new Item();
		this.thisItem.Name = newItemName;
		this.thisItem.ItemType = newItemType;
		this.amount = newAmount;
		this.itemSkin = newGUISkin;
		this.price = newPrice;
		this.linePos = newLinePos;
	}
}
