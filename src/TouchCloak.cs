/*
 * Marker component: touch raycasts ignore it and every hit beyond it.
 */
using UnityEngine;

public class TouchCloak : MonoBehaviour {

}
