/*
 * A solar panel item that deploys when attached to a holder under a PowerSource. Deploying turns
 * sparks on and glint and glow off, sets the isPlaced animator bool, enables sun following, sets
 * the sun rays to Inviting and requests the sun edge; pickup undoes these. Powered effects depend
 * on PoweredChain: the first power on after pickup plays ItemPoweredEffects, and later power ons
 * play powerUpRegular. ShowDeployedSolarPanel starts the panel deployed.
 */
using UnityEngine;
using System.Collections.Generic;


public class SolarSpear : ItemToCarry
{
    public bool ShowDeployedSolarPanel = false;

    private SolarPanelFollowSun _panelFollowSun;
    
    public GameObject solarPanel;
    public GameObject absorbingFX;
    public GameObject sparksFX;
    public GameObject glintFX;
    public GameObject glowFX;

    public SunEdge sunEdge;
    /// <summary>
    /// Not referenced by the code shown here.
    /// </summary>
    public List<GenericPoweredNode> TimeSensitivePowerUps;

    private int PoweredChain = 0;


    public EventEffects itemPlacedOnRegularNode = new EventEffects();
    public EventEffects powerUpRegular = new EventEffects();

    public override void Start()
    {
        base.Start();

        // solarPanel must contain a SolarPanelFollowSun; it is disabled so that it does not track
        // until the panel is deployed.
        _panelFollowSun = solarPanel.GetComponentInChildren<SolarPanelFollowSun>();
        _panelFollowSun.enabled = false;

        if ( sunEdge == null )
        {
            // Falls back to the first SunEdge in the scene when none is assigned.
            sunEdge = FindObjectOfType<SunEdge>();
        }

        // Repeats the OnPlacedOnPowerSource steps for a panel that starts deployed.
        if (ShowDeployedSolarPanel)
        {
            sparksFX.SetActive(true);
            glintFX.SetActive(false);
            glowFX.SetActive(false);

            itemAnimator.SetBool("isPlaced", true);

            _panelFollowSun.enabled = true;

            SetSunRaysState(SunRayStates.SunStates.Inviting);

            sunEdge.RequestSunEdge(this.gameObject);
        }

    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Clears the sun edge request so a disabled panel no longer holds it.
        sunEdge.RemoveSunEdgeRequest(this.gameObject);
    }

    private void SetSunRaysState(SunRayStates.SunStates state)
    {
        GameObject SunRays = GameObject.FindGameObjectWithTag("SunRays");

         // Does nothing when no SunRays object is tagged.
         if ( SunRays )
         {
             SunRays.GetComponent<SunRayStates>().SetSunState(state);
         }     
    }

    public override ItemType GetItemType()
    {
        return ItemType.SolarPanel;
    }

    protected override void PlayItemPlacedEffects()
    {
        // Placement on a power source plays the base placed effects; any other holder plays
        // itemPlacedOnRegularNode.
        if ( IsOnPowerSource() )
        {
            base.PlayItemPlacedEffects();
        }
        else
        {
            itemPlacedOnRegularNode.TriggerEventEffects(this.gameObject, itemAnimator);
        }

    }

    public override void ItemName()
    {
        transform.name = "SolarSpear";
    }

    public override void OnNodePowerOn()
    {
        // Absorbing particles start before the base call plays the powered effects.
        setChildEmission(true, absorbingFX);
        absorbingFX.SetActive(true);
        base.OnNodePowerOn();
    }

    public override void OnNodePowerOff()
    {
        base.OnNodePowerOff();
        setChildEmission(false, absorbingFX);
        powerUpRegular.DisableEventParticles();
        ItemPoweredEffects.DisableEventParticles();
    }

    public void OnPlacedOnPowerSource()
    {
        sparksFX.SetActive(true);
        glintFX.SetActive(false);
        glowFX.SetActive(false);

        itemAnimator.SetBool("isPlaced", true);
        _panelFollowSun.enabled = true;

        SetSunRaysState(SunRayStates.SunStates.Inviting);
        sunEdge.RequestSunEdge(this.gameObject);
    }

    public override void OnTriggerPickup(Player playerInst)
    {
        base.OnTriggerPickup(playerInst);

        itemAnimator.SetBool("isPlaced", false);

        _panelFollowSun.enabled = false;
        
        sunEdge.RemoveSunEdgeRequest(this.gameObject);

        // After pickup the next power on is treated as the first again.
        PoweredChain = 0;
    }

    public override void OnAttachItemToPlayer(Player playerInst)
    {
        base.OnAttachItemToPlayer(playerInst);
        
        // False when the panel reaches the player without a pickup trigger; in that case the
        // deployed visuals are left alone.
        if (ItemPickedUp)
        {
            powerUpRegular.DisableEventParticles();
            ItemPoweredEffects.DisableEventParticles();

            sparksFX.SetActive(false);
            absorbingFX.SetActive(false);
            glintFX.SetActive(true);
            glowFX.SetActive(true);

            SetSunRaysState(SunRayStates.SunStates.Default);
        }
    }

    public override void OnAttachItemToHolder()
    {
        base.OnAttachItemToHolder();
        
        
        if ( transform.parent && transform.parent.GetComponentInParent<PowerSource>() )
        {
            OnPlacedOnPowerSource();
        }
        else
        {
            // On a node without power, this clears PoweredAudioPlayed and the powered particles,
            // so the next power on plays again.
            OnNodePowerOff();
        }

    }

    protected override void PlayItemPoweredEffects()
    {
        if (!PoweredAudioPlayed)
        {
            // For example, the first power on after pickup sees PoweredChain 0 and plays
            // ItemPoweredEffects. After power off and on it sees 1 and plays powerUpRegular.
            if (PoweredChain == 0)
            {
                ItemPoweredEffects.TriggerEventEffects(this.gameObject, itemAnimator);
            }
            else
            {
                powerUpRegular.TriggerEventEffects(this.gameObject, itemAnimator);
            }

            ++PoweredChain;

            PoweredAudioPlayed = true;
        }
    }

    private void setChildEmission(bool active, GameObject obj)
    {
        ParticleSystem partSys;
        // GetComponentsInChildren includes obj itself, so its own particle system is toggled as
        // well.
        ParticleSystem[] partSysArray = obj.GetComponentsInChildren<ParticleSystem>();

        for (int i = 0, count = partSysArray.Length; i < count; i++)
        {
            partSys = partSysArray[i];
            partSys.enableEmission = active;
        }
    }

    private bool IsOnPowerSource()
    {
        // Needs a parent: transform.parent is used directly.
        return (transform.parent.GetComponentInParent<PowerSource>() != null);
    }
}
