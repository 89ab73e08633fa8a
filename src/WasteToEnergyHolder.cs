using UnityEngine;

/// <summary>
/// Accepts waste pellets into the placed plant without replacing it as the held Item.
/// </summary>
public class WasteToEnergyHolder : ItemHolder
{

    private WastePellet _wasteItem;

    public override void StartItemInteract( Player PlayerInst )
    {

        _wasteItem = GetWastePelletFromPlayer( PlayerInst );

        if ( Item != null && _wasteItem != null )
        {
            WasteToEnergyPower powerSource = Item.GetComponent<WasteToEnergyPower>();

            // A plant that is already powered takes no more waste.
            if ( powerSource.IsPowered )
            {
                _wasteItem = null;
                return;
            }
        }

        // The base call can overwrite Item with the pellet, so the plant reference is restored
        // afterwards.
        ItemToCarry plant = Item;
        base.StartItemInteract( PlayerInst );

        // The deposit starts only when the base interaction took the pellet for placement.
        if ( _wasteItem != null && Item == _wasteItem )
        {
            WasteToEnergy wasteToEnergy = plant.GetComponent<WasteToEnergy>();
            wasteToEnergy.WasteAddedStarted();
        }
        Item = plant;

        // Cleared so that HasItem outside an interaction reports the real state.
        _wasteItem = null;

    }


    public override void PlaceItem( ItemToCarry InItem )
    {
        if ( InItem.GetItemType() == ItemToCarry.ItemType.Waste )
        {
            WastePellet pellet = InItem as WastePellet;
            pellet.WasteDeposited();


            // Resets the accepted type after a deposit, because HasItem switched it to Waste.
            PickupItemType = ItemToCarry.ItemType.WasteToEnergy;

            WasteToEnergyPower powerSource = Item.GetComponent<WasteToEnergyPower>();
            powerSource.AddWaste();
            

          
        }
        else
        {
            base.PlaceItem( InItem );
        }

    }




    /// <summary>
    /// Returning false while the player holds waste makes the base interaction take the placement
    /// path with the pellet.
    /// </summary>
    public override bool HasItem()
    {
        //Special case :( when depositing waste on Waste To Energy we don't want to have the item in our hands so we
        // lie and say we don't have it.
        if ( _wasteItem != null && Item != null )
        {
            PickupItemType = _wasteItem.GetItemType();
            _wasteItem.SetDepositAnimation();
            return false;
        }


        return ( Item != null );
    }

    

    private WastePellet GetWastePelletFromPlayer( Player player )
    {
        Transform rightHand = player.GetAttachementBone( ItemToCarry.AttachmentBones.RightHand );

        // Only a pellet in the right hand is found.
        return rightHand.GetComponentInChildren<WastePellet>();
    }

}
