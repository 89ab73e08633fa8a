using UnityEngine;

/// <summary>
/// Carried pump that counts pumps while sitting in a treatment plant's water and reports each count
/// to that plant; it only acts while attached to a plant.
/// </summary>
public class WaterTreatment : ItemToCarry 
{
	private int _numPumped;
	private int _totalPumpsNeeded;
	private bool _isInWater;
	private Collider PumpCollider;
	private WaterTreatmentPlantPowerSource _treatmentPlant;
	public string pumpAnimTriggerName;

    public ParticleSystem PumpWaterTreatmentParticles;
    public EventEffects StopWaterTreatmentEffects = new EventEffects();
    public EventEffects PumpWaterTreatmentEffects = new EventEffects();

	public int numPumps{ get { return _numPumped; } }

	public override void Start() 
	{
		base.Start();
		// The collider starts off so the pump cannot be pumped until Update finds it in the
		// plant's water.
		_isInWater = false;

		// disable collider
		PumpCollider = GetComponent<Collider>();
		PumpCollider.enabled = false;
    }

	public void Update() 
	{
		// Null while carried by the player, so none of the water checks run until the pump is
		// attached to a plant again.
		if (_treatmentPlant != null)
		{ 
			//get input whether the itemPump is in the Plant's water
			_isInWater = _treatmentPlant.IsInWater();

			itemAnimator.SetBool ("IsInWater", _isInWater);

			if (_isInWater)
			{
				//enable the itemPump's collider
				EnablePump();
				// Out of water switched the emission off; back in water it is on again.
				PumpWaterTreatmentParticles.enableEmission = true;
			}
			else //turn the collider, animation off
			{
				// Runs every frame the pump is out of the water, so the collider, nav node,
				// particles and plant power are reset repeatedly, not once.
				DisablePump();

                TurnOffPumpWaterEffects(); //turn off water treatment particles


                _treatmentPlant.TurnOffPower();
                GetComponent<PowerSource>().TurnOffPower();

			}
		}
	}

    private void TurnOffPumpWaterEffects() //turn off water treatment particles
    {
        // Guard so the powered sound is stopped only once, when emission actually goes from on to
        // off.
        if (PumpWaterTreatmentParticles.enableEmission)
        {
            PumpWaterTreatmentParticles.enableEmission = false;
            ItemPoweredEffects.StopSound();
        }

    }

    protected override void OnDisable()
    {
        // Fires the stop effects whenever the item is disabled, so looping water sounds do not
        // outlive the object.
        base.OnDisable();
        StopWaterTreatmentEffects.TriggerEventEffects(gameObject, null);
    }

	public override ItemType GetItemType()
	{
		return ItemType.WaterTreatment;
	}
	
	public override void ItemName()
	{
		transform.name = "WaterTreament";
	}

	/// <summary>
	/// Assumes the pump is attached to a plant; calling it while carried would dereference a null
	/// plant.
	/// </summary>
	public void Pump()
	{
		//count the number of pumps
        _numPumped++;

        PumpWaterTreatmentEffects.TriggerEventEffects(gameObject, null);

        PumpWaterTreatmentParticles.Play(); //play the water particle effect!

		// play the pump animation
		itemAnimator.SetTrigger(pumpAnimTriggerName);

		//signal the parent plant to transition textures
		_treatmentPlant.TransitionMaterial(_numPumped, _totalPumpsNeeded);
	}

    //Set the total number of pumps needed for this puzzle
	public void SetTotalPumpsRequired(int total)
	{
		_totalPumpsNeeded = total;
	}

	/// <summary>
	/// While the pump is usable, the plant's nav node is closed so the player cannot walk onto it
	/// mid-puzzle.
	/// </summary>
	public void EnablePump()
	{
		PumpCollider.enabled = true;

		//block the power Node from player path
		NavNode powerNode = _treatmentPlant.GetComponentInParent<NavNode>();
		powerNode.canNavigate = false;
	}

	public void DisablePump()
	{
		PumpCollider.enabled = false;

		//enable the power Node for player path
		NavNode powerNode = _treatmentPlant.GetComponentInParent<NavNode>();
		powerNode.canNavigate = true;
	}

    //when the node is powered, loop the water particles
	public override void OnNodePowerOn()
	{
		base.OnNodePowerOn();
		itemAnimator.SetBool("IsPowered", true);

        PumpWaterTreatmentParticles.loop = true;
	}

    //when the node loses power, stop the water treatment effects
	public override void OnNodePowerOff()
	{
		base.OnNodePowerOff();
		itemAnimator.SetBool("IsPowered", false);

        StopWaterTreatmentEffects.TriggerEventEffects(gameObject, null);
	}

	public override void OnAttachItemToHolder()
	{
		base.OnAttachItemToHolder();
		// The plant is looked up from the holder's parent chain, so the holder must sit under a
		// treatment plant source.
		_treatmentPlant = GetTreatmentPlant();
	}
	
	//when the player picks up the water pump, forget the treatment plant it was on
	public override void OnAttachItemToPlayer(Player playerInst)
    {
        base.OnAttachItemToPlayer(playerInst);
        if (_treatmentPlant != null) DisablePump();
        _treatmentPlant = null;
    }

	private WaterTreatmentPlantPowerSource GetTreatmentPlant()
	{
		// Starts from the parent so the lookup skips this item itself and needs a parent to exist.
		return transform.parent.GetComponentInParent<WaterTreatmentPlantPowerSource>();
	}

	// Reset the Pumps to go back to normal mode
	internal void ResetPumps()
	{
		// The required total is kept, so only the progress count starts over.
		_numPumped = 0;
	}

	public void NotifyPower(bool isPowered)
	{
		itemAnimator.SetBool("IsPowered", isPowered);
	}

}
