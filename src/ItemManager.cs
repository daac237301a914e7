/*
 * Keeps a catalogue that Start fills with one instance of each item type, and finds items by ID or
 * by name with a linear scan. A failed lookup logs an error, asks the application to quit and
 * returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ItemManager : MonoBehaviour {

    private List<Item> listOfItemsInGame;
    private static ItemManager instance;

    public List<Item> ListOfItemsInGame {
        get {
            return listOfItemsInGame;
        }

        set {
            listOfItemsInGame = value;
        }
    }

    void Awake() {
        instance = this;
    }

    void Start() {
        ListOfItemsInGame = new List<Item>();
        ListOfItemsInGame.Add(new Potion());
        ListOfItemsInGame.Add(new Gold());
        ListOfItemsInGame.Add(new WoodenStick());
        ListOfItemsInGame.Add(new Shield());
        ListOfItemsInGame.Add(new Broadsword());
        ListOfItemsInGame.Add(new Dagger());
        ListOfItemsInGame.Add(new Lance());
        ListOfItemsInGame.Add(new Longsword());
        ListOfItemsInGame.Add(new Antidote());
        ListOfItemsInGame.Add(new CapsuloveLetter());
        ListOfItemsInGame.Add(new ScrollofSpeech());
        ListOfItemsInGame.Add(new Neutralizer());
        ListOfItemsInGame.Add(new Bomb());
        ListOfItemsInGame.Add(new DaggerOffHand());
    }

    /// <summary>
    /// Has no scene-search fallback, so this is null until Awake has run.
    /// </summary>
    public static ItemManager GetInstance() {
        return instance;
    }

    /// <summary>
    /// The list is created in Start, so a lookup before then meets a null list.
    /// </summary>
    public Item GetItemByItemID(int newItemID) {
        foreach (var item in ListOfItemsInGame) {
            if (item.ItemID == newItemID) {
                return item;
            }
        }
        Debug.LogError("Could not find given item.");
        Application.Quit();
        return null;
    }

    public Item GetItemByItemName(string itemName) {
        foreach (var item in ListOfItemsInGame) {
            // The name match is exact and case-sensitive.
            if (item.Name.Equals(itemName)) {
                return item;
            }
        }
        Debug.LogError("Could not find given item.");
        Application.Quit();
        return null;
    }

    /// <summary>
    /// Returns a new weapon object, not the catalogue entry, and only for IDs 5, 8, 9 and 12. An ID
    /// that is in the catalogue but not among these falls through the switch and ends in the same
    /// failure path as an unknown ID.
    /// </summary>
    public Weapon GetWeaponByItemID(int newItemID) {
        foreach (var item in ListOfItemsInGame) {
            if (item.ItemID == newItemID) {
                switch (newItemID) {
                    case 5:
                        return new Lance();
                    case 8:
                        return new Longsword();
                    case 9:
                        return new Dagger();
                    case 12:
                        return new Broadsword();
                    default:
                        break;
                }
            }
        }
        Debug.LogError("Could not find given item.");
        Application.Quit();
        return null;
    }
}
