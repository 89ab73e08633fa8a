/*
 * Controls a layered star background that is reachable through a static instance. On wake it fades
 * all layers in, unless bSkipFirstFade is set. It shifts the medium and close layers vertically by
 * one and two times a distance for parallax, and it can fade out and then destroy itself. Fades
 * are iTween value tweens between 0 and 1 that call SetColor, which scales the medium and close
 * layers by the close layer's starting alpha.
 */
using UnityEngine;

public class Stars : MonoBehaviour {

	static Stars _inst;

	public GameObject bgFar;
	public GameObject bgMed;
	public GameObject bgClose;
	public GameObject bgGradient;
	public GameObject bgNew;
	
	public float startAlpha;
	
	public bool bSkipFirstFade = false;
	
	public static Stars Inst
	{
		get
		{
			return _inst;
		}
	}
	
	//MonoBehaviour methods
	
	public void Awake()
	{
		// The last Stars to wake becomes Inst.
		_inst = this;
		
		// This is read before the layers are zeroed, so the close layer's authored alpha sets the
		// ceiling for the medium and close layers during fades.
		startAlpha = bgClose.renderer.material.color.a;
		
		if ( !bSkipFirstFade )
		{
			bgFar.renderer.material.color = new Color( 1, 1, 1, 0 );
			bgMed.renderer.material.color = new Color( 1, 1, 1, 0 );
			bgClose.renderer.material.color = new Color( 1, 1, 1, 0 );
			bgGradient.renderer.material.color = new Color( 1, 1, 1, 0 );
			bgNew.renderer.material.color = new Color( 1, 1, 1, 0 );
		
			FadeIn();
		}
		else
		{
		}
	}
	
	public void MoveTo( Vector3 pos, float time, iTween.EaseType easeType )
	{
		iTween.MoveTo( gameObject, iTween.Hash( "z", pos.z, "time", time, "easetype", easeType ) );
		// The whole object moves in z, while pos.y drives the parallax shift of the layers.
		MoveTo( pos.y, time, easeType );
	}
	
	public void MoveTo( float distance, float time, iTween.EaseType easeType )
	{		
		iTween.MoveTo( bgMed, iTween.Hash( "y", distance, "time", time, "easetype", easeType, "islocal", true ) );
		// The close layer moves twice as far as the medium layer: a distance of 3 sends it to
		// local y 6.
		iTween.MoveTo( bgClose, iTween.Hash( "y", distance * 2, "time", time, "easetype", easeType, "islocal", true ) );
	}
	
	public void FadeOut()
	{
		Debug.Log("Fade Out");
		// The fade starts after 2 seconds and lasts 2 seconds, so the object is destroyed at 4
		// seconds, just as the fade ends.
		iTween.ValueTo( gameObject, iTween.Hash( "from", 1.0f, "to", 0.0f, "delay", 2.0f, "time", 2.0f, "onupdate", "SetColor" ) );
		Destroy( gameObject, 4.0f ); 
	}
	
	public void FadeIn()
	{
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0.0f, "to", 1.0f, "delay", 0.0f, "time", 2.0f, "onupdate", "SetColor" ) );		
	}
	
	public void SetColor( float f )
	{
		bgFar.renderer.material.color = new Color( 1, 1, 1, f );
		// With startAlpha 0.5 and f at 1, the medium and close layers reach alpha 0.5 while the
		// other layers reach 1.
		bgMed.renderer.material.color = new Color( 1, 1, 1, startAlpha*f );
		bgClose.renderer.material.color = new Color( 1, 1, 1, startAlpha*f );
		bgGradient.renderer.material.color = new Color( 1, 1, 1, f );
		bgNew.renderer.material.color = new Color( 1, 1, 1, f );
	}
}
