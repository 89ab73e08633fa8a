using UnityEngine;
using System.Collections;

// This utility class will play the movie on mobile platforms and wait for it to end
public class PlayMovie : MonoBehaviour
{
    // This is the movie name and path under the StreamingAssets folder but without the file extension
    [Tooltip("The movie name and path to the movie under the StreamingAssets folder, for example, Movies/BELMETOMovie1")]
    public string MovieName;
    [Tooltip("If this is true, the movie will automatically play when the script starts")]
    public bool bAutoPlay;
    [Tooltip("How many seconds to delay before actually playing the movie")]
    public float DelayTime;
    [Tooltip("The event to play before the movie starts")]
    public AkEvent MovieOnEvent;
    [Tooltip("The event to play after the movie ends")]
    public AkEvent MovieOffEvent;
    [Tooltip("The script to call after the movie ends")]
    public OnMovieFinished MovieFinishedScript;

    // iOS movie file extension type
    public string iOSExtension = ".mkv";
    // Android movie file extension type
    public string AndroidExtension = ".mp4";

    // Examples that may help for EITHER iOS and Android:
    // mkv - Xvid and MP2 Audio
    // mov - Via Quicktime Broadcast
    // avi - H263 and Mp3 Audio
    // asf - MPEG4 and Mp3 Audio
    // flv - flv1
    // mp4 - libx264 with aac Audio
    // m4v - MPEG4 Video

    [Tooltip("The background color behind the movie")]
    public Color MovieBackgroundColor = Color.white;
    [Tooltip("What controls to show while the movie is playing")]
    public FullScreenMovieControlMode MovieControlMode = FullScreenMovieControlMode.CancelOnInput;

    void Start()
    {
        if (bAutoPlay)
        {
            // Without autoplay nothing in this class starts the movie.
            StartCoroutine(PlayMobileMovie());
        }
    }

    // Get the movie name based on the platform
    string GetMovieName()
    {
        string extension = iOSExtension;
        // Every platform except Android uses the iOS extension, so a name of Movies/A becomes
        // Movies/A.mkv there.
        if (Application.platform == RuntimePlatform.Android)
        {
            extension = AndroidExtension;
        }
        return MovieName + extension;
    }

    // Play a movie from the StreamingAssets folder
    IEnumerator PlayMobileMovie()
    {
        // Play the on event before playing the movie
        if (MovieOnEvent)
        {
            // Passing null lets the sound event choose its own target object.
            MovieOnEvent.HandleEvent(null);
        }

        // Delay before actually playing the movie
        if (DelayTime > 0)
        {
            // The on event fires before this delay, so its sound leads the movie by DelayTime
            // seconds.
            yield return new WaitForSeconds(DelayTime);
        }

        // Playback blocks until the movie ends, so the off event and callback run after it whether
        // or not it played.
        if (InternalPlayMovie())
        {
            Debug.Log("Played Mobile Movie " + GetMovieName());
        }
        else
        {
            Debug.Log("Failed to Play Mobile Movie " + GetMovieName());
        }

        // Play the off event after playing the movie
        if (MovieOffEvent)
        {
            MovieOffEvent.HandleEvent(null);
        }

        // Call the final script if there is one
        if (MovieFinishedScript)
        {
            // The finish callback runs even when playback fails, so flow never waits forever on a
            // missing movie.
            MovieFinishedScript.MovieFinishedCallback();
        }
    }

    bool InternalPlayMovie()
    {
        return Handheld.PlayFullScreenMovie(GetMovieName(), MovieBackgroundColor, MovieControlMode);
    }
}
