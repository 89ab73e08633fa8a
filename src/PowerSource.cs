/*
 * Models nodes in a power network that push power to their outputs and track which inputs feed
 * them. Turning on records the input and, if newly powered, waits powerOnDelay, then notifies the
 * IPoweredNode, raises the on event and hook, powers every output and lights the glow objects.
 * Turning off waits the same delay, then withdraws this node from every output's inputs, which
 * cascades the shutdown. One coroutine slot holds the pending change, and starting a new one
 * cancels it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PowerSource : MonoBehaviour, IConnectable
{
	public delegate void PowerSourceEvent();

	public List<PowerSource> powerOutputs = new List<PowerSource>();
	public bool startPowered;
	public float powerOnDelay;

	/// <summary>
	/// Flips as soon as power is requested, before the delayed coroutine runs, so IsPowered reports
	/// the target state during the delay.
	/// </summary>
	protected bool _isPowered;
	protected List<PowerSource> _powerInputs = new List<PowerSource>();
	protected IPoweredNode _powerNode;
	protected List<ToggleGlow> _glowingObjects = new List<ToggleGlow>();

	public PowerSourceEvent OnPowerSourceOn;
	public PowerSourceEvent OnPowerSourceOff;
	/// <summary>
	/// The pending on or off transition; at most one runs, and it clears itself when finished.
	/// </summary>
	protected IEnumerator PowerCoroutine;
	
	public virtual void Start()
	{ // on level start
		_powerInputs = new List<PowerSource>();
		_powerNode = GetComponent(typeof (IPoweredNode)) as IPoweredNode;

		if(startPowered)
		{
			TurnOnPower(this);
		}
	}

	// Accessors
	public bool IsPowered
	{
		get{return _isPowered;}
	}


	public virtual void TurnOnPower(PowerSource input)
	{
		// The input is recorded even when already powered, so a later RemoveInput from another
		// feeder leaves this node on.
		AddInput(input);
		if(!_isPowered)
		{
			_isPowered = true;
			StartPowerCoroutine(SetPowerOnWithDelay(powerOnDelay, input));
		}
	}



	public virtual void TurnOffPower()
	{
		if(_isPowered)
		{
			_isPowered = false;
			StartPowerCoroutine(SetPowerOffWithDelay(powerOnDelay));	
		}
	}

	private void ClearPowerCoroutine()
	{
		PowerCoroutine = null;
	}

	private void StartPowerCoroutine(IEnumerator InCoroutine)
	{
		StopExistingPowerCoroutine();
		PowerCoroutine = InCoroutine;
		StartCoroutine(PowerCoroutine);
	}

	private void StopExistingPowerCoroutine()
	{
		if(PowerCoroutine != null)
		{
			StopCoroutine(PowerCoroutine);
			PowerCoroutine = null;
		}
	}
	public virtual void AddOutput(PowerSource powerSource)
	{
		if(!powerOutputs.Contains(powerSource))
		{
			powerOutputs.Add(powerSource);
			if(_isPowered)
			{
				// A new output of a powered node is powered straight away; outputs added while off
				// wait for the next power-on.
				powerSource.TurnOnPower(this);
			}
		}
	}

	public virtual void AddGlowObject(ToggleGlow glowObject)
	{
		_glowingObjects.Add(glowObject);
	}

	public virtual void RemoveOutput(PowerSource powerSource)
	{
		if(powerOutputs.Contains(powerSource))
		{
			// The output drops this input first; if that was its last input it starts turning off.
			powerSource.RemoveInput(this);
			powerOutputs.Remove(powerSource);
		}
	}

	public virtual void AddInput(PowerSource powerSource)
	{
		if(!_powerInputs.Contains(powerSource))
		{
			_powerInputs.Add(powerSource);
		}
	}

	public virtual void RemoveInput(PowerSource powerSource)
	{
		_powerInputs.Remove(powerSource);
		if(_powerInputs.Count <= 0)
		{
			TurnOffPower();
		}
	}

	public virtual void OnItemPlaced()
	{ 
		// when an item is placed
		PowerSource parentPowerSource = transform.parent.GetComponentInParent<PowerSource>();
		// The search starts at the parent, so this node never connects to itself; the nearest
		// PowerSource above becomes its output.
		if(parentPowerSource != null)
		{
			AddOutput(parentPowerSource);
		}
	}

	public virtual void OnItemPickedUp()
	{
		// RemoveOutput shrinks the list, so index 0 is always the next output.
		while(powerOutputs.Count != 0)
		{
			RemoveOutput(powerOutputs[0]);
		}
	}

	public virtual void OnPoweredOn()
	{
	}

	public virtual void OnPoweredOff()
	{

	}

	// -------------- protected methods ----------------
	protected bool HasAnyPowerOutputs()
	{
		return powerOutputs.Count > 0;
	}

	protected virtual void ActivateGlowObjects()
	{
		int count = _glowingObjects.Count;
		for(int i = 0; i < count; i++)
		{
			_glowingObjects[i].On();
		}
	}

	protected virtual void DeactivateGlowObjects()
	{
		int count = _glowingObjects.Count;
		for(int i = 0; i < count; i++)
		{
			_glowingObjects[i].Off();
		}
	}

	// ------- power coroutines ---------
	protected virtual IEnumerator SetPowerOffWithDelay(float delay)
	{
		yield return new WaitForSeconds(delay);

		int numOutputs = powerOutputs.Count;
		// Outputs left with no inputs call their own TurnOffPower here, so power-off cascades down
		// the network, each level after its own delay.
		for(int i = 0; i < numOutputs; i++)
		{
			powerOutputs[i].RemoveInput(this);
		}
		if(_powerNode != null)
		{
			_powerNode.PowerNode(false);
		}

		if(OnPowerSourceOff != null)
			OnPowerSourceOff();

		OnPoweredOff();
		DeactivateGlowObjects();

		ClearPowerCoroutine();
	}

	protected virtual IEnumerator SetPowerOnWithDelay(float delay, PowerSource input)
	{
		yield return new WaitForSeconds(delay);

		// Turn on a power node if one exists 
		if(_powerNode != null)
		{
			_powerNode.PowerNode(true);
		}

		if(OnPowerSourceOn != null)
			OnPowerSourceOn();

		OnPoweredOn();

		// Outputs already powered only record this node as an extra input, since TurnOnPower
		// starts no coroutine for them, which keeps cycles from looping.
		TurnOnAllOutputs(this);
		ActivateGlowObjects();
		ClearPowerCoroutine();
	}

	// --- power controls ---
	protected virtual void TurnOffAllOutputs()
	{
		int numOutputs = powerOutputs.Count;
		for(int i = 0; i < numOutputs; i++)
		{
			powerOutputs[i].TurnOffPower();
		}
	}

	protected virtual void TurnOnAllOutputs(PowerSource sourceInput)
	{
		int numOutputs = powerOutputs.Count;
		for(int i = 0; i < numOutputs; i++)
		{
			powerOutputs[i].TurnOnPower(sourceInput);
		}
	}

	// ---------- IConnectable ------------
	public void AddConnection(IConnectable connection)
	{
		PowerSource part = connection as PowerSource;
		AddOutput(part);
	}

	public void RemoveConnection(IConnectable connection)
	{
		PowerSource part = connection as PowerSource;
		RemoveOutput(part);
	}

	public bool Contains(IConnectable connection)
	{
		PowerSource part = connection as PowerSource;
		return powerOutputs.Contains(part);
	}
}
