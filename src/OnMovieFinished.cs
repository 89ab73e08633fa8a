using UnityEngine;

// This is a script that will run after a Mobile Movie is finished
public class OnMovieFinished : MonoBehaviour
{
    /// <summary>
    /// Called once after movie playback returns; subclasses override it to run follow-up steps.
    /// </summary>
    public virtual void MovieFinishedCallback()
    {
    }
}
