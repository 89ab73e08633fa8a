/*
 * Tracks the BackgroundPlanes object of the newest loaded scene and retires the previous one.
 * GetCurrentBgPlane first moves the current plane into _lastPlane, then returns the last object
 * tagged BackgroundPlanes. OnSceneLoaded can then remove the old plane when a different one
 * appeared. On a level win, the newest plane is cleaned up.
 */
using UnityEngine;

public class ImagePlaneTransitionManager : MonoBehaviour {
	private SceneManager _sceneManager;
	private BackgroundPlanes _newestPlane;
	private BackgroundPlanes _lastPlane;

	// Use this for initialization
	void Start () {
		_sceneManager = SceneManager.Inst;
		_sceneManager.onSceneLoaded += OnSceneLoaded;
		_sceneManager.onWin += OnLevelWin;
		_newestPlane = GetCurrentBgPlane();
	}
	
	void OnDisable() {
		if (_sceneManager != null)
		{
			_sceneManager.onSceneLoaded -= OnSceneLoaded;
			_sceneManager.onWin -= OnLevelWin;
		}
	}
	
	BackgroundPlanes GetCurrentBgPlane()
	{
		_lastPlane = _newestPlane;

		GameObject[] bgs = GameObject.FindGameObjectsWithTag("BackgroundPlanes");

		if (bgs.Length > 0)
		{
			return bgs[bgs.Length - 1].GetComponent<BackgroundPlanes>();
		}

		return null;
	}

	public GameObject GetForegroundImages()
	{
		return _newestPlane.foregroundDirty.transform.parent.gameObject;
	}
	
	void OnLevelWin()
	{
		_newestPlane.CleanUp();
	}
	
	void OnSceneLoaded()
	{
		_newestPlane = GetCurrentBgPlane();

		if (_lastPlane != null && _newestPlane != _lastPlane)
		{
			_lastPlane.Remove();
		}
	}
}
