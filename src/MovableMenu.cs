/*
 * Drives a pop-out menu of buttons anchored to an Instigator object. Start records each button's
 * authored x as its target, makes it transparent and stacks it on the Instigator; ShowClick and
 * HideClick then fade and tween the buttons out to their targets or back onto the Instigator. Each
 * MoveObj enables its UIButton only once its show tween completes. Escape hides an open menu, and
 * the sound methods play their events only when set.
 */
using UnityEngine;

[System.Serializable]
public class MoveObj 
{
	public GameObject Obj;
	public float TargetPosX = 0;
	public float AdditionalYOffset = 0;
	private UIButton OurButton;
	
	public void Init()
	{
		// The button starts disabled so it can't be pressed before the menu opens.
		OurButton = Obj.GetComponent<UIButton>();
		ToggleButton(false);
	}
	
	public void ToggleButton(bool bTurnOn)
	{
		if(OurButton != null)
		{
			OurButton.enabled = bTurnOn;
		}
	}
}

public class MovableMenu : MonoBehaviour 
{
	public GameObject Instigator;
	
	public AkEvent UISelectSound;
	public AkEvent UIBackSound;
    public AkEvent UIAcceptSound;
    public AkEvent UIExitSound;

    public AkEvent Pause;
    public AkEvent UnPause;
	
	public MoveObj[] MoveableObjects = new MoveObj[0];
	public float ScreenOffset = 1000;
	public float YScreenOffset = 425;
	public float MenuPercentStep = 0.15f;
	protected bool ShowMenu = false;
	
	protected float ratio;
	
	// Read on Awake, before any Start uses it; the screen may not be queried in a constructor.
	void Awake()
	{
		ratio = (float)Screen.height / (float)Screen.width;
	}
	
	protected virtual void Start () 
	{
		// When more than one GameMenu exists, this object removes itself before any setup.
		if(FindObjectsOfType<GameMenu>().Length > 1)
		{
			Destroy(gameObject);
			return;
		}
		
		if(Instigator)
		{
			// The Instigator height scales with height/width: on a 1080x1920 portrait screen, 1.78
			// × 425 ≈ 756.
			setY(Instigator.transform, ratio * YScreenOffset);
		}
		
		for(int i = 0; i < MoveableObjects.Length; ++i)
		{
			if(MoveableObjects[i].Obj != null)
			{
				MoveableObjects[i].Init();
				TweenAlpha.Begin(MoveableObjects[i].Obj, 0, 0);
				// The target x comes from the authored layout, read before the object is moved
				// onto the Instigator.
				MoveableObjects[i].TargetPosX = MoveableObjects[i].Obj.transform.localPosition.x;
				MoveableObjects[i].Obj.transform.localPosition = Instigator.transform.localPosition;
			}
		}
	}
	
	public void ShowClick()
	{
		ShowMenu = true;
		UpdatePositions();
		
		if(Pause != null)
		{
			Pause.HandleEvent(gameObject);
		}
	}
	
	public void HideClick()
	{
		ShowMenu = false;
		UpdatePositions();
		
		if(UnPause)
		{
			UnPause.HandleEvent(gameObject);
		}
	}
	
	protected virtual void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			MenuBack();
		}
	}
	
	protected virtual void MenuBack()
	{
		if(ShowMenu)
		{
			HideClick();
		}
	}
	
	protected void UpdatePositions()
	{
		for(int i = 0; i < MoveableObjects.Length; ++i)
		{
			if(MoveableObjects[i].Obj != null)
			{
				if(ShowMenu)
				{
					TweenAlpha.Begin(MoveableObjects[i].Obj, MenuPercentStep, 1);
					// Completion calls TurnOnButton by name with this MoveObj, so a button is
					// pressable only after it arrives; y sits AdditionalYOffset below the
					// Instigator.
					iTween.MoveTo(MoveableObjects[i].Obj, iTween.Hash(
						"x", MoveableObjects[i].TargetPosX,
						"y", Instigator.transform.localPosition.y - MoveableObjects[i].AdditionalYOffset,
						"islocal", true,
						"time", MenuPercentStep,
						"easetype", iTween.EaseType.easeOutCubic,
						"oncomplete", "TurnOnButton",
						"oncompletetarget", this.gameObject,
						"oncompleteparams", MoveableObjects[i]));
				}
				else
				{
					// Buttons are disabled first so none can be pressed while collapsing.
					MoveableObjects[i].ToggleButton(false);
					TweenAlpha.Begin(MoveableObjects[i].Obj, MenuPercentStep, 0);
					iTween.MoveTo(MoveableObjects[i].Obj, iTween.Hash(
						"x", Instigator.transform.localPosition.x,
						"y", Instigator.transform.localPosition.y,
						"islocal", true,
						"time", MenuPercentStep,
						"easetype", iTween.EaseType.easeOutCubic));
				}
			}
		}
	}
	
	void TurnOnButton(MoveObj MenuObj)
	{
		MenuObj.ToggleButton(true);
	}
	
	protected void setY(Transform button, float iny) 
	{
		button.localPosition = new Vector3(button.localPosition.x, iny, button.localPosition.z);
	}
	
	public void PlaySelectSound()
	{
		if(UISelectSound != null)
		{
			UISelectSound.HandleEvent(gameObject);
		}
	}
	
	public void PlayBackSound()
	{
		if(UIBackSound != null)
		{
			UIBackSound.HandleEvent(gameObject);
		}
	}
	
	public void PlayUISound(bool Value)
	{
		// Calls in the first second after a level loads play nothing; true plays the select sound,
		// false the back sound.
		if(Time.timeSinceLevelLoad > 1)
		{
			if(Value)
			{
				PlaySelectSound();
			}
			else
			{
				PlayBackSound();
			}
		}
	}
	
	public void PlayAcceptSound()
	{
		if(UIAcceptSound != null)
		{
			UIAcceptSound.HandleEvent(gameObject);
		}
	}
	
	public void PlayExitSound()
	{
		if(UIExitSound != null)
		{
			UIExitSound.HandleEvent(gameObject);
		}
	}
	
	public virtual void OnDestroy()
	{
		MoveableObjects = null;
	}
}
