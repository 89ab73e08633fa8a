using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the colour alpha of a set of glow objects up when switched on and down when switched off,
/// hiding their renderers once the fade-out ends; at start it registers itself with a PowerSource
/// found in its parents.
/// </summary>
public class ToggleGlow : Toggleable {
    public GameObject[] GlowGameObjects;
	public float TurnOnDuration = .75f;
	public float TurnOffDuration = .25f;
	
	void Start()
	{
		PowerSource power_source = GetComponentInParent<PowerSource>();
		
		if(power_source != null)
		{
			power_source.AddGlowObject(this);
		}
		else
		{
			Debug.LogWarning("Cannot find power source for " + gameObject.name + " Are you sure this object needs a ToggleGlow script?", gameObject);
		}
		
		// Glows start hidden until On enables the renderers.
		DisableGlowRenderer();
	}
	
	void OnEnable() {
	}

    void OnDisable() {
    }
	
	public override void On()
	{
		base.On();
		StopAllCoroutines();
		AlphaTween(1f, TurnOnDuration);
	}
	
	public override void Off()
	{
		base.Off();
    	AlphaTween(0f, TurnOffDuration);
		// The renderers are switched off once the fade-out time has passed, unless On runs during
		// that wait and stops it.
		StartCoroutine(DisableWithDelay(TurnOffDuration));
	}
	
	private void AlphaTween (float alpha, float duration)
	{
		Hashtable args = new Hashtable();
        args.Add("time", duration);
		args.Add("alpha", alpha);
		// Only each listed object's own colour is tweened, not its children's.
		args.Add("includechildren", false);
		  
		for(int i = 0; i < GlowGameObjects.Length; i++)
		{
			GameObject GlowGameObject = GlowGameObjects[i];
			if(GlowGameObject == null)
			{
				Debug.LogWarning("The gameobject " + transform.name + " contains a Toggle Glow script with a null glow object in it!!!!", gameObject);
				continue;
			}
			else if(GlowGameObject.renderer.material.HasProperty("_Color"))
			{
				// Renderers are turned on only for a fade up; a fade down leaves them on until
				// DisableGlowRenderer runs.
				if(alpha > 0.0f)
				{
					GlowGameObject.renderer.enabled = true;
				}
				// Objects whose material lacks _Color get no tween, only the log below.
				iTween.ColorTo(GlowGameObject, args);
			}
			else
			{
				Debug.Log(GlowGameObject.name + "'s shader does not have a _Color property", GlowGameObject);
			}
		}
	}
	
	private IEnumerator DisableWithDelay (float duration)
	{
		yield return new WaitForSeconds(duration);
		DisableGlowRenderer();
	}
	
	private void DisableGlowRenderer ()
	{
		// Null slots are skipped here too.
		for(int i = 0; i < GlowGameObjects.Length; i++)
		{
			if(GlowGameObjects[i] == null) continue;
			GlowGameObjects[i].renderer.enabled = false;
		}
	}
}
