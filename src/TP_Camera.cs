using UnityEngine;

// Overworld camera; the input code switches it off while a panel is open
public class TP_Camera : MonoBehaviour { }
