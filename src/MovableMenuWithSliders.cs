/*
 * Adds music and SFX volume sliders to the pop-out menu. Each toggle opens or closes its slider
 * with a scale tween, guarded by a ready flag that stays false until the coroutine finishes, so
 * taps in that time are ignored. Slider changes go to DataManager and the on/off icons are
 * refreshed from the stored volumes; a reset button appears while a slider is open.
 */
using UnityEngine;
using System.Collections;

public class MovableMenuWithSliders : MovableMenu 
{
	public UIButton MusicOnBtn;
	public string MusicOnIcon;
	public string MusicOffIcon;
	public UISlider MusicSlider;
	protected bool bMusicReady = true;
	public UIButton SFXOnBtn;
	public string SFXOnIcon;
	public string SFXOffIcon;
	public UISlider SFXSlider;
	protected bool bSFXReady = true;
	protected Vector3 NormalScale = Vector3.one;
	public GameObject SoundReset;
	
	protected override void Start () 
	{
		// Marked persistent before base.Start, which may still destroy this object when another
		// GameMenu exists.
		DontDestroyOnLoad(gameObject);
		base.Start();
	}
	
	protected void GetSliderValues()
	{
		MusicSlider.value = DataManager.Inst.GetMusicVolume();
		SFXSlider.value = DataManager.Inst.GetSFXVolume();
	}
	
	protected void UpdateSliderPosition()
	{
		MusicSlider.thumb.transform.localPosition = MusicSlider.foregroundWidget.transform.localPosition;
		SFXSlider.thumb.transform.localPosition = SFXSlider.foregroundWidget.transform.localPosition;
	}
	
	protected void CloseSliders()
	{
		SoundReset.SetActive(false);
		StartCoroutine("HideSliderBar", MusicSlider);
		StartCoroutine("HideSliderBar", SFXSlider);
	}
	
	protected void GetData()
	{
		// A stored volume of exactly 0 selects the off icon.
		MusicOnBtn.normalSprite = DataManager.Inst.GetMusicVolume() != 0 ? MusicOnIcon : MusicOffIcon;
		SFXOnBtn.normalSprite = DataManager.Inst.GetSFXVolume() != 0 ? SFXOnIcon : SFXOffIcon;
	}
	
	protected void TweenScale(GameObject Obj, float YScale, float Duration)
	{
		// Only y of the shared NormalScale changes, so x and z stay 1; 0 collapses the slider and
		// 1 restores it.
		NormalScale.y = YScale;
		iTween.ScaleTo(Obj, NormalScale, Duration);
	}
	
	public virtual void ToggleMusic()
	{
		if(bMusicReady)
		{
			bMusicReady = false;
			// Opening plays the select sound and closing the back sound, as the argument is true
			// exactly when the slider is hidden.
			PlayUISound(!MusicSlider.gameObject.activeSelf);
			if(!MusicSlider.gameObject.activeSelf)
			{
				StartCoroutine("ShowSliderBar", MusicSlider);
			}
			else
			{
				StartCoroutine("HideSliderBar", MusicSlider);
			}
		}
	}
	
	public void UpdateMusic()
	{
		DataManager.Inst.UpdateMusic(MusicSlider.value);
		GetData();
	}
	
	public virtual void ToggleSFX()
	{
		if(bSFXReady)
		{
			bSFXReady = false;
			PlayUISound(!SFXSlider.gameObject.activeSelf);
			if(!SFXSlider.gameObject.activeSelf)
			{
				StartCoroutine("ShowSliderBar", SFXSlider);
			}
			else
			{
				StartCoroutine("HideSliderBar", SFXSlider);
			}
		}
	}
	
	public void UpdateSFX()
	{
		DataManager.Inst.UpdateSFX(SFXSlider.value);
		GetData();
	}
	
	protected IEnumerator ShowSliderBar(UISlider OurSlider)
	{
		OurSlider.gameObject.SetActive(true);
		TweenScale(OurSlider.gameObject, 1, 1);
		// The ready flag returns 0.25 s after opening and the reset button appears 0.25 s later.
		yield return new WaitForSeconds(0.25f);
		OurSlider.enabled = true;
		if(OurSlider == MusicSlider)
		{
			bMusicReady = true;
		}
		else
		{
			bSFXReady = true;
		}
		yield return new WaitForSeconds(0.25f);
		SoundReset.SetActive(true);
	}
	
	protected IEnumerator HideSliderBar(UISlider OurSlider)
	{
		if(OurSlider.gameObject.activeSelf)
		{
			// The reset button hides only when the other slider is already closed; with both open
			// it stays.
			if(!MusicSlider.gameObject.activeSelf || !SFXSlider.gameObject.activeSelf)
			{
				SoundReset.SetActive(false);
			}
			yield return new WaitForSeconds(0.05f);
			OurSlider.enabled = false;
			TweenScale(OurSlider.gameObject, 0, 0.5f);
			yield return new WaitForSeconds(0.25f);
			// The flag returns about 0.3 s after closing starts, once the slider object is
			// deactivated.
			OurSlider.gameObject.SetActive(false);
			if(OurSlider == MusicSlider)
			{
				bMusicReady = true;
			}
			else
			{
				bSFXReady = true;
			}
		}
		yield return new WaitForEndOfFrame();
	}
	
	public void ResetAudioToDefault()
	{
		// Sets both volumes to 0.8, then reloads the sliders from DataManager.
		DataManager.Inst.UpdateMusic(0.8f);
		DataManager.Inst.UpdateSFX (0.8f);
		PlayBackSound();
		GetSliderValues();
	}
	
	protected bool HaveOpenSliders()
	{
		if(MusicSlider.gameObject.activeSelf || SFXSlider.gameObject.activeSelf)
		{
			return true;
		}
		return false;
	}
	public override void OnDestroy()
	{
		MusicOnBtn = null;
		MusicSlider = null;
		SFXOnBtn = null;
		SFXSlider = null;
		SoundReset = null;
		base.OnDestroy();
	}
}
