/*
 * Holds inspector references for one friend entry: name, photo, a skill's image and text, and
 * select and permission buttons.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Json;
using UnityEngine;
using UnityEngine.UI;
public class FriendSkillItem : MonoBehaviour
{
    public Text FriendName;
    public Image FriendPhoto;
    public Image SkillImage;
    public Text SkillDescription;
    public Button SelectFriendBt;
    public Button FriendPermissionBt;
}
