using UnityEngine;

// Overworld movement; the input code switches it off while a panel is open
public class TP_Controller : MonoBehaviour { }
