/*
 * Antidote key item, ID 7, holding only identifying data.
 */
using UnityEngine;

public class Antidote: Item{

    // Constructors
    public Antidote()
    {
        ItemID = 7;
        Name = "Antidote";
        ItemType = RM.ResourceManager.ItemType.KeyItem;
    }
}
