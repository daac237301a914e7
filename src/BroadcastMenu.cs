/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;
using RM;
using UM;
using FM;

class BroadcastMenu : MonoBehaviour {

	

}
