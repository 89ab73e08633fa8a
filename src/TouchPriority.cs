/*
 * Decides which overlapping touch hit wins: higher wins, and a missing component counts as 0.
 */
using UnityEngine;

public class TouchPriority : MonoBehaviour {

    public int Priority;
}
