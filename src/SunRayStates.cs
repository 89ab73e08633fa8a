/*
 * Tints the sun-ray material through three states: a steady default colour, a ping-pong pulse
 * toward the inviting colour, and a success colour reached when the level is won. It assigns a
 * private copy of the shared material to matching child renderers, so tweens change only this
 * object's rays. Colour changes run as iTween value tweens that call SetColor at each step. After
 * Success, SetSunState ignores every further request.
 */
using UnityEngine;
using System.Collections;

public class SunRayStates : MonoBehaviour {
	
	public enum SunStates
	{
		Default,
		Inviting,
		Success
	}
	
	public Material sunRayMaterial;
	
	public Color defaultColor = Color.white;
	public Color invitingColor = Color.white;
	public float invitingPulseInterval = 0.5f;
	
	public Color successColor = Color.white;
	
	public float transitionDuration = 0.75f;
	
	public iTween.EaseType easeType = iTween.EaseType.easeInOutSine;
	
	SunStates _currentState;
	
	Material _materialInstance;
	
	void OnEnable()
	{
		// The material copy has to exist before SetColor or the tween settings read its color. It is
		// made once; the renderers keep it across a disable and enable.
		if(_materialInstance == null)
		{
			CreateMaterialInstance();
		}
		
		// The handler is added on enable and removed on disable, so a disabled object does not
		// react to a win.
		LevelManager.Inst.onLevelWin += OnLevelWin;
		
		SetColor(defaultColor);
	}
	
	void OnDisable()
	{
		iTween.Stop(gameObject);
		
		LevelManager.Inst.onLevelWin -= OnLevelWin;
		
		SetColor(defaultColor);
	}
	
	public void SetSunState(SunStates state)
	{
		// Requesting the current state does nothing, so a running pulse or transition is not
		// restarted.
		if(_currentState == state)
		{
			return;
		}
		
		if(_currentState == SunStates.Success)
		{
			//game is over, don't allow anything else to change sun colors
			return;
		}
		
		switch(state)
		{
			case SunStates.Default:
				TransitionMaterialColor(defaultColor);
			break;
			
			case SunStates.Inviting:
				TriggerInvitingPulse();
			break;
			
			case SunStates.Success:
				TransitionMaterialColor(successColor);
			break;
		}	
		
		_currentState = state;
	}
	
	void CreateMaterialInstance()
	{
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		
		_materialInstance = Instantiate(sunRayMaterial) as Material;
		
		foreach(MeshRenderer render in renderers)
		{
			// Only renderers using the shared sunRayMaterial receive the copy; other renderers
			// keep their own materials.
			if(render.sharedMaterial == sunRayMaterial)
			{
				render.sharedMaterial = _materialInstance;
			}
		}
	}
	
	
	void SetColor(Color color)
	{
		_materialInstance.SetColor("_Color", color);
	}
	
	void TransitionMaterialColor(Color color)
	{
		// Stopping first keeps an earlier pulse or transition from competing with this one over
		// the colour.
		iTween.Stop(gameObject);
		
		Hashtable props = GetBasicTweenProps(color, transitionDuration);
		
		iTween.ValueTo(gameObject, props);
	}
	
	void TriggerInvitingPulse()
	{
		iTween.Stop(gameObject);
		
		Hashtable props = GetBasicTweenProps(invitingColor, invitingPulseInterval);
		
		// With pingPong the tween swings between the current colour and invitingColor, taking
		// invitingPulseInterval each way, until it is stopped.
		props.Add("loopType", iTween.LoopType.pingPong);
		
		iTween.ValueTo(gameObject, props);
	}
	
	Hashtable GetBasicTweenProps(Color color, float duration)
	{
		Hashtable props = new Hashtable();
		
		props.Add("time", duration);
		// Starting from the material's current colour lets a new tween continue from wherever an
		// interrupted one left off.
		props.Add("from", _materialInstance.GetColor("_Color"));
		props.Add("to", color);
		props.Add("easeType", easeType);
		// iTween calls SetColor by name on this object with each interpolated Color.
		props.Add("onUpdate", "SetColor");
		
		return props;
	}
	
	void OnLevelWin()
	{
		SetSunState(SunStates.Success);	
	}
}
