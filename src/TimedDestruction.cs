using UnityEngine;
using System.Collections;

/// <summary>
/// Destroys its game object a set number of seconds after each enable; every enable starts a new
/// countdown.
/// </summary>
public class TimedDestruction : MonoBehaviour {
	public float seconds = 1f;
	
	void OnEnable ()
	{
		StartCoroutine(destoryAfterSeconds(seconds));
	}
	
    private IEnumerator destoryAfterSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);
		Destroy(gameObject);
    }
}
