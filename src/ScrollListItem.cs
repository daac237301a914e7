using UnityEngine;
using UnityEngine.UI;

// One entry of a share list: its text and, for files, its thumbnail
public class ScrollListItem
{
    public string description;
    public Texture2D icon;
}

// The list button prefab's parts
public class ShareItem : MonoBehaviour
{
    public Button button;
    public Text description;
    public Image icon;
}
