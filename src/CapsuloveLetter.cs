/*
 * Key item ID 4, "Capsulove's Letter", holding only identifying data.
 */
using UnityEngine;

public class CapsuloveLetter : Item {

    // Constructor
    public CapsuloveLetter()
    {
        ItemID = 4;
        Name = "Capsulove's Letter";
        ItemType = RM.ResourceManager.ItemType.KeyItem;
    }
}
