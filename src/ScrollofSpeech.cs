/*
 * Scroll of Speech key item, ID 10, holding only identifying data.
 */
using UnityEngine;

public class ScrollofSpeech : Item {

    // Constructor
    public ScrollofSpeech()
    {
        ItemID = 10;
        Name = "Scroll of Speech";
        ItemType = RM.ResourceManager.ItemType.KeyItem;
    }
}
