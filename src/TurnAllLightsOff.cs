/*
 * Declares a component with no members, so adding it to an object changes nothing.
 */
using UnityEngine;


public class TurnAllLightsOff : MonoBehaviour {
	
}
