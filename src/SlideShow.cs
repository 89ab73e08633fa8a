/*
 * Runs a swipeable slide show: each swipe slides the current slide off to one side, brings the
 * next one in from the other and updates its page pip. SlideShowManager clamps the index to the
 * list and flags both ends, so swipes past the first or last slide are ignored. After a short
 * delay a slide's image tweens up and rescales and its text fades in; a quick further swipe
 * cancels that step. SlideShowLoader cleans up its fader before the base teardown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;






[System.Serializable]
public class SlideShowElement
{
	public GameObject element;
	public UIToggle pip;
	
	public bool HasText;
	public GameObject Image;
	public UILabel Text;
	
	/// <summary>
	/// Zero until Enable runs; Disable restores the scale only once it has been saved.
	/// </summary>
	private Vector3 OriginalScale = new Vector3(0,0,0);

	public void Enable()
	{	
		if(HasText)
		{
			// Height over width minus 1: a 1920 tall by 1080 wide screen gives about 0.78, so the
			// image shrinks to 78 percent.
			float screenRatio = (float)Screen.height/(float)Screen.width-1f;
			
			OriginalScale = Image.transform.localScale;
			
			Hashtable moveProps = GetTweenProps();
			moveProps.Add("position", Vector3.up*200f);
			moveProps.Add("islocal", true);
			iTween.MoveTo(Image, moveProps);
			
			Hashtable scaleProps = GetTweenProps();
			scaleProps.Add("scale",Image.transform.localScale*screenRatio);
			iTween.ScaleTo(Image, scaleProps);
		}

	}
	
	Hashtable GetTweenProps()
	{
		Hashtable targets = new Hashtable();
		targets.Add("time", 0.3f);
		targets.Add("easeType", iTween.EaseType.easeInOutSine);
		return targets;
	}
	
	public void FadeInText()
	{
		if(HasText)
		{
			TweenAlpha.Begin(Text.gameObject, 0.5f, 1f);
		}
	}
	
	
	public void Disable()
	{
		
		if(HasText)
		{
			
			//Text
			TweenAlpha.Begin(Text.gameObject, 0f, 0f);
			
			//Image
			TweenPosition.Begin(Image, 0.25f, Vector3.zero, false);
			
			//Image
			if(OriginalScale!=Vector3.zero)
			TweenScale.Begin(Image, 0.25f, OriginalScale);
		}
	}
}

public class SlideShowLoader : CoreLoad
{
	public FadeImageOnWin fader;
	
	public override void DestroyAction()
	{
		fader.TriggerCleanUp();
		
		base.DestroyAction();
	}
}

public class SlideShowManager : MonoBehaviour {
	
	public List<SlideShowElement> elements;
	public SwipeGesture swipeGesture;
	public float duration = 0.7f;
	public float moveDistance = 10.0f;
	private int _currentIndex = 0;
	private bool _slideShowAtEnd = false;
	/// <summary>
	/// Starts true so swiping back on the first slide does nothing.
	/// </summary>
	private bool _slideShowAtStart = true;
	
	void Start (){
		_currentIndex = 0;
		getCurrentElement().element.SetActive(true);
		getCurrentElement().pip.value = true;
		
		StartCoroutine("EnableElement");
	}
	
	IEnumerator EnableElement()
	{
		int SavedIndex = _currentIndex; //gotta save it so they cant move too fast thru
		yield return new WaitForSeconds(.4f);
		
		// A swipe during the wait changed the index, so this slide is not enabled.
		if(SavedIndex!=_currentIndex)
			yield break;
		
		elements[SavedIndex].Enable();
		
		yield return new WaitForSeconds(.2f);
		elements[SavedIndex].FadeInText();
		
	}
	
	void OnEnable(){
		// Paired with OnDisable so a disabled slide show ignores swipes.
		swipeGesture.onSwipeLeft += onSwipeLeft;
		swipeGesture.onSwipeRight += onSwipeRight;
	}
	
	void OnDisable(){
		swipeGesture.onSwipeLeft -= onSwipeLeft;
		swipeGesture.onSwipeRight -= onSwipeRight;
	}
	
	// Update is called once per frame
	void Update () {
	
		
	}
	
	public SlideShowElement getCurrentElement(){
		return elements [_currentIndex];
	}
	
	public void next(){
		
		if (!_slideShowAtEnd) {
			tweenOut (getCurrentElement ());
			// changeIndex clamps the target and clears both end flags before setting the one that
			// applies.
			_currentIndex = changeIndex (_currentIndex + 1);
			tweenIn (getCurrentElement ());
		}
		
	}
	
	public void previous(){
		
		if (!_slideShowAtStart) {
			tweenOut (getCurrentElement (), -1);
			_currentIndex = changeIndex (_currentIndex - 1);
			tweenIn (getCurrentElement (), -1);
		}
		
	}

	protected virtual void slideShowComplete (){
		_slideShowAtEnd = true;
	}
	
	protected virtual void slideShowAtStart (){
		_slideShowAtStart = true;
	}

	int changeIndex(int index){
		
		_slideShowAtEnd = false;
		_slideShowAtStart = false;

		int destinationIndex = index;
		
		// With 4 slides, moving to 3 clamps to 3 and marks the end; moving to 0 marks the start.
		if (index >= elements.Count - 1) {
			destinationIndex = elements.Count - 1;
			slideShowComplete();
		} else if (index <= 0) {
			destinationIndex = 0;
			slideShowAtStart();
		}

		return destinationIndex;
	}
	
	void tweenOut(SlideShowElement element, int travelDirection = 1){
		
		// Stops a pending EnableElement or DisableObject from the previous swipe before new ones
		// start.
		StopAllCoroutines();
		
		element.Disable();

		StartCoroutine("DisableObject", element.element);
		
		element.pip.value = false;
		element.element.transform.position = Vector3.zero;
		// Exits against the travel direction: with moveDistance 10, next sends the old slide to x
		// -10 and previous to x 10.
		Hashtable targets = getProps(-moveDistance * travelDirection);
		targets.Add("onComplete", "onTweenOutComplete");
		targets.Add("onCompleteTarget", gameObject);
		targets.Add("onCompleteParams", element.element);
		iTween.MoveTo (element.element, targets);
	}

	IEnumerator DisableObject(GameObject ObjToDisable)
	{
		yield return new WaitForSeconds(0.5f);//This was so out of time with the text fade. This is a quick fix.

		ObjToDisable.SetActive(false);
	}
	
	void tweenIn(SlideShowElement element, int travelDirection = 1){
		element.element.SetActive(true);
		element.pip.value = true;
		
		//set origin position
		Vector3 newPosition = new Vector3 (moveDistance * travelDirection, 0, 0);
		// The new slide starts on the far side, x 10 for next or -10 for previous, and moves to 0.
		element.element.transform.position = newPosition;
		element.element.SetActive(true);

		Hashtable targets = getProps(0);
		iTween.MoveTo (element.element, targets);
		
		StartCoroutine("EnableElement");
	}
	
	Hashtable getProps(float x){
		Hashtable targets = new Hashtable();
		targets.Add("time", duration);
		targets.Add("x", x);
		targets.Add("easeType", iTween.EaseType.easeInOutQuad);
		
		return targets;
	}
	
	void onTweenOutComplete(GameObject target){
		// Hidden and re-centred so it is ready to slide in again.
		target.SetActive (false);
		
		Vector3 newPosition = target.transform.position;
		newPosition.x = 0;
		target.transform.position = newPosition;
	}
	
	void onSwipeLeft()
	{
		next ();
	}
	
	void onSwipeRight()
	{
		previous ();
	}
}
