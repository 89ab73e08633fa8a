using UnityEngine;
using System.Collections;

// Pauses in a dedicated STARTUP scene while a secondary file is downloaded.
public class DownloadObbExample : MonoBehaviour 
{
	private bool bTriggeredStart = false;
	public string SceneToLoad = "BELMETO_Startup";

	// Use this for initialization
	void Start () 
	{
		//If we're not on Android, there's no AssetPlayer to download from!
		if(!GooglePlayDownloader.RunningOnAndroid()){
			// Off Android there is nothing to download, so the scene loads right away.
			ExitDownload();
			return;
		}

		//Start the download if not present!
		if(!DoesExpansionFileExist())
			GooglePlayDownloader.FetchOBB();
	}

	// Check if the Expanion (OBB) file is present
	bool DoesExpansionFileExist(){
		string mainPath = GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath());
		// A null path means the expansion file is not present.
		return !(mainPath == null);
	}

	// Update is called once per frame
	void Update () 
	{
		//If file found load the game!
		if(DoesExpansionFileExist())
			ExitDownload();
	}

	// Trigger Start once to load the game!
	void ExitDownload(){
		// The flag keeps the scene from loading more than once.
		if(!bTriggeredStart){
			bTriggeredStart = true;
			StartCoroutine(WaitAndLoadLevel());
		}
	}

	IEnumerator WaitAndLoadLevel()
	{
		// Waits to the end of the frame plus 0.05 s before loading.
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(0.05f);
		Application.LoadLevel(SceneToLoad);
	}
}
