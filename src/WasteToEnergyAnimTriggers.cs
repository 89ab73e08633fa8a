/*
 * Receives the OnDoorClose animation event and passes it to the WasteToEnergy on its parent
 * object, so it must sit on a direct child of the plant.
 */
using UnityEngine;

public class WasteToEnergyAnimTriggers : MonoBehaviour {

    private WasteToEnergy _wasteToEnergy;

    void Start()
    {
        _wasteToEnergy = transform.parent.GetComponent<WasteToEnergy>();
    }

    public void OnDoorClose()
    {
        _wasteToEnergy.OnDoorClose();
    }


}
