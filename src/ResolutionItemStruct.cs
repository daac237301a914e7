/*
 * Holds a button and its label Text, assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResolutionItemStruct : MonoBehaviour {
	public Button thisButton;
	public Text btName;
}
