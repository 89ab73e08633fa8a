using UnityEngine;

public class BELMETOAnimAudioEventHandler : MonoBehaviour {
	

	//this function is a call back from the animation for wwise audio to trigger
	public void TriggerAudioEvent(string InEventName)
	{
		AkSoundEngine.PostEvent(InEventName, gameObject);
	}
}
