/*
 * Turns mouse or touch input into left and right swipe events, from a horizontal drag longer than
 * minSwipeDistance or from a press near a screen edge. Input is ignored while a GameMenu in the
 * scene is paused.
 */
using UnityEngine;

public class SwipeGesture : MonoBehaviour {
	
	public delegate void swipeGestureEvent();
	public swipeGestureEvent onSwipeLeft;
	public swipeGestureEvent onSwipeRight;
	
	/// <summary>
	/// Horizontal drag distance, in pixels, needed to count as a swipe.
	/// </summary>
	public float minSwipeDistance = 0.5f;
	/// <summary>
	/// Fraction of screen width from each edge where a press counts as a swipe; at 0.5 every press
	/// except the exact centre does.
	/// </summary>
	public float edgeClickMargin = 0.5f;
	
	private Vector2 _mouseStartPos = Vector2.zero;
	private Vector2 _mousePosition = Vector2.zero;
	private bool _isMouseDown = false;

	private GameMenu _gameMenu;

	void Start()
	{
		_gameMenu = FindObjectOfType(typeof(GameMenu)) as GameMenu;
	}
	
	void Update () {
		
		if(_gameMenu!=null)
		{
			if(_gameMenu.isPaused()){
				return;
			}
		}
		
		getInputData();
		
		if(_isMouseDown){
			checkForSwipe ();
		}
		
		checkForClick ();
	}
	
	void checkForClick(){
		if (Input.GetMouseButtonDown (0)) {
			float xClick = Input.mousePosition.x / Screen.width;
			// A press on the left side acts as a right swipe; one on the right side acts as a left
			// swipe.
			if (xClick < edgeClickMargin) {
				_isMouseDown = false;//prevent double gesture
				if(onSwipeRight!=null){
					onSwipeRight();
				}
			}else if (xClick > 1 - edgeClickMargin) {
				_isMouseDown = false;//prevent double gesture
				if(onSwipeLeft!=null){
					onSwipeLeft();
				}
			}
		}
	}

	void getInputData(){
		if (Input.GetMouseButtonDown (0)) {
			_isMouseDown = true;
			
			_mouseStartPos = Input.mousePosition;
		}else if (Input.GetMouseButtonUp (0)) {
			_isMouseDown = false;
		}
		
		if (_isMouseDown) {
			_mousePosition = Input.mousePosition;//get current mouse position
		}
	}
	
	void checkForSwipe(){
		float delta = _mousePosition.x - _mouseStartPos.x;
		if (Mathf.Abs (delta) > minSwipeDistance) {
			// Cleared so one drag fires at most one swipe until the next press.
			_isMouseDown = false;
			_mouseStartPos = _mousePosition;

			dispatchSwipe(delta);
		}
	}
	
	void dispatchSwipe(float delta){
		// Dragging left gives a negative delta and a left swipe.
		if(delta<0) {
			if(onSwipeLeft != null){
				onSwipeLeft();
			}
		}else if(delta>0){
			if(onSwipeRight != null){
				onSwipeRight();
			}
		}
	}
}
