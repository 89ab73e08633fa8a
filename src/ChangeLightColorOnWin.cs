/*
 * When cleanup runs, tweens this object's color to the chosen color over duration seconds.
 */
using UnityEngine;
using Object = UnityEngine.Object;


public class ChangeLightColorOnWin : CleanUpTrigger {

	public float duration = 1.0f;
	public Color color = Color.white;

	public override void TriggerCleanUp()
	{
		iTween.ColorTo (gameObject, color, duration);
	}
}
