/*
 * On cleanup, tweens this sprite's color from its current value to the same color with a target
 * alpha, after delay and over duration seconds. Each tween step writes the color back to the
 * renderer. When fading out with destoryOnFadeout set, the object is destroyed as the tween ends.
 */
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;


public class FadeImageOnWin : CleanUpTrigger
{
	private SpriteRenderer _renderer;

	public enum FadeOptions{ fadeOut = 0, fadeIn = 1}

	public FadeOptions fadeOption;

	public float duration = 1.0f;

	public bool destoryOnFadeout;

	public float delay;

	public void OnEnable()
	{
		_renderer = GetComponent<SpriteRenderer>();
	}

	public override void TriggerCleanUp()
	{
		// The enum value is the target alpha: fadeOut gives 0 (invisible) and fadeIn gives 1
		// (fully opaque).
		Color toColor = new Color(_renderer.color.r, _renderer.color.g, _renderer.color.b, (int)fadeOption);
		Hashtable hash = new Hashtable(); 
		hash.Add ("from", _renderer.color); 
		hash.Add ("to", toColor); 
		hash.Add ("time", duration); 
		hash.Add ("delay", delay);
		hash.Add ("onupdate", "OnColorUpdated"); 

		// The destroy callback is added only for a fade-out, so a fade-in always leaves the object
		// in place.
		if (destoryOnFadeout && fadeOption == FadeOptions.fadeOut)
		{
			hash.Add ("oncomplete", "onTweenComplete"); 
		}

		iTween.ValueTo(_renderer.gameObject, hash); 
	}

	private void OnColorUpdated(Color color)
	{
		_renderer.color = color;
	}

	private void onTweenComplete()
	{
		Destroy(gameObject);
	}

}
