using UnityEngine;
using System.Collections;

public class FadeInAndGoToLevel : GotoLevel
{
	public GameObject	FadeInObject;
	public float		FadeTime = 0.5f;
    public GameObject   UIRoot;
    public GameObject   LoadingText;
    public GameObject   LoadingSprite;
	
	public override void MovieFinishedCallback()
	{
		// we need a separate basic coroutine because the UICamera is disabled after the movie is playing
			// and therefore we can't use Coroutine, i.e. waitforseconds on UI, but normal coroutine works
		StartCoroutine("SmoothGoToLevel");
	}
	
	private IEnumerator SmoothGoToLevel()
	{
		yield return new WaitForSeconds(0.5f);
		
		// fade in the background
		TweenAlpha.Begin(FadeInObject, FadeTime, 1.0f);
        
        StartCoroutine("ShowLoading");
		
		yield return new WaitForSeconds(FadeTime);
        
		// we need our little text to be on the loading screen
        SceneManager.Inst.onSceneLoaded += RemoveBackground;
        
        // load the background info
        if (LevelFileName != string.Empty)
        {
            SceneManager.Inst.LoadScene(LevelFileName, false);
        }
	}
    
    private IEnumerator ShowLoading()
    {
        TweenAlpha.Begin(LoadingText, this.FadeTime, 1);
        yield return new WaitForSeconds(0.5f);
        // Turns one degree per frame, so the speed depends on frame rate. RemoveBackground stops
        // this loop.
        while(true) // repeat until the object is destroyed externally 
        {
            LoadingSprite.transform.RotateAround(LoadingSprite.transform.position, Vector3.forward, -1.0f);
            yield return new WaitForEndOfFrame();
        }
    }
	
	// our way of knowing when the level has loaded
    private void RemoveBackground()
    {
        SceneManager.Inst.onSceneLoaded -= RemoveBackground;
		
		// Stops the loading spinner before the UI it rotates is destroyed.
		StopAllCoroutines();
		
		LoadingText.SetActive(false);
		
		// post load things
        Destroy(UIRoot);
        Destroy(gameObject);
    }
    
    // kill references that exist outside of this
    void OnDestroy()
    {
        FadeInObject = null;
        UIRoot = null;
        LoadingText = null;
        LoadingSprite = null;
    }
}
