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
        Potion potion = new Potion();
        ListOfItemsInGame.Add(potion);

        Gold gold = new Gold();
        ListOfItemsInGame.Add(gold);

        WoodenStick woodenStick = new WoodenStick();
        ListOfItemsInGame.Add(woodenStick);

        Shield shield = new Shield();
        ListOfItemsInGame.Add(shield);

        Broadsword broadsword = new Broadsword();
        ListOfItemsInGame.Add(broadsword);

        Dagger dagger = new Dagger();
        ListOfItemsInGame.Add(dagger);

        Lance lance = new Lance();
        ListOfItemsInGame.Add(lance);

        Longsword longsword = new Longsword();
        ListOfItemsInGame.Add(longsword);

        Antidote antidote = new Antidote();
        ListOfItemsInGame.Add(antidote);

        CapsuloveLetter capsuloveLetter = new CapsuloveLetter();
        ListOfItemsInGame.Add(capsuloveLetter);

        ScrollofSpeech scrollOfSpeech = new ScrollofSpeech();
        ListOfItemsInGame.Add(scrollOfSpeech);

        Neutralizer neutralizer = new Neutralizer();
        ListOfItemsInGame.Add(neutralizer);

        Bomb bomb = new Bomb();
        ListOfItemsInGame.Add(bomb);

        DaggerOffHand daggerOffHand = new DaggerOffHand();
        ListOfItemsInGame.Add(daggerOffHand);
    }

    public static ItemManager GetInstance() {
        return instance;
    }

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
            if (item.Name.Equals(itemName)) {
                return item;
            }
        }
        Debug.LogError("Could not find given item.");
        Application.Quit();
        return null;
    }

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
