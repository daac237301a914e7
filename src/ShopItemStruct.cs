using UnityEngine;

using UnityEngine.UI; 

public class ShopItemStruct : MonoBehaviour {

	public Button thisButton;

	public Text btName;
	public Image btIcon;
	public Text btAmount;
	public Text btType;
	public Text btPrice;
	// ***********************
	//       IMPORTANT!!!
	// If you enter/set another Text, Button etc, please make sure 
	// that you set it on the Instantiate Button section too!!
	// ***********************
}
