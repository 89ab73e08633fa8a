/*
 * Switches the spline's drawn line between an unpowered and a powered line prefab, and starts or
 * stops proton spawning as the inherited power state changes. Start fetches both sibling
 * components before calling the base Start.
 */
using UnityEngine;

public class PowerLinePowerSource : PowerSource 
{
	public LineRenderer powerOffLine;
	public LineRenderer powerOnLine;
	
	private RenderLineAcrossSpline _splineLineRenderer;
	
	private SpawnProtonOnSpline _spawnProton;
	private Spline _spline;

    public override void Start()
    {
        _splineLineRenderer = GetComponent<RenderLineAcrossSpline>();

        _spawnProton = GetComponent<SpawnProtonOnSpline>();

        base.Start();

        // If power is off after startup, the off line and stopped spawning are applied here.
        if (!IsPowered)
        {
            OnPoweredOff();
        }
    }

	void SetupParticles()
	{
		
	}
	
	void Update()
	{
	
	}
	
	public override void OnPoweredOn ()
	{
        base.OnPoweredOn();
		
		_splineLineRenderer.SetLineRenderer(powerOnLine);
				
        _spawnProton.StartSpawning();
	}
	
	public override void OnPoweredOff ()
	{
        base.OnPoweredOff();
		
		_splineLineRenderer.SetLineRenderer(powerOffLine);		
		
        _spawnProton.StopSpawning();
	}
}
