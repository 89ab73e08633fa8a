/*
 * Plays the assigned sound event on this game object, if one is set.
 */
using UnityEngine;

public class WwiseSoundPreviewer : MonoBehaviour
{
    public AkEvent EventToPreview;

    public void PreviewEvent()
    {
        if (EventToPreview)
        {
            EventToPreview.HandleEvent(this.gameObject);
        }
    }
}
