/*
 * Presents the next-level button as an object in the world. On enable it resets linear fog, takes
 * the shared menu button and makes it follow this object. StartWaitingTransition pushes the fog
 * start back and tweens this object to its waiting spot. Only when that move ends is the button
 * shown and made clickable. A click or the start of a scene unload hides the button and detaches
 * the click handler.
 */
using UnityEngine;
using System.Collections;

public class NextLevelWorldButton : MonoBehaviour
{
    private UIButton _uiButton;
    /// <summary>
    /// Created once per enable and reused, so the same instance can be added to and removed from
    /// the button's onClick list.
    /// </summary>
    private EventDelegate _onClickDelegate;
    public AkEvent SelectSound;
    private float _defaultFogDistance = 20f;

    public float buttonScaleAmount = 0.5f;

    public Vector3 waitingPosition = new Vector3(1f, 1f, 1f);
    public float animationDuration = 3;

    private void OnEnable()
    {
        SetDefaultFog();
        SetFogDistance(_defaultFogDistance);
        
        GameObject menuObj = GameObject.FindGameObjectWithTag("GameMenu");
        _uiButton = menuObj.GetComponent<GameMenu>().NextLevelButton;
        // Makes the shared menu button track this object's transform.
        _uiButton.GetComponent<AttachNGUItoWorld>().TargetObject = transform;

        _onClickDelegate = new EventDelegate(new EventDelegate.Callback(OnUIButtonClicked));
        
        SceneManager.Inst.onSceneUnLoadStarted += DisableUIButton;
    }

    void DisableUIButton()
    {
        // Unsubscribes itself first, so the handler runs once for each subscription made in
        // OnEnable.
        SceneManager.Inst.onSceneUnLoadStarted -= DisableUIButton;

        _uiButton.gameObject.SetActive(false);
        _uiButton.onClick.Remove(_onClickDelegate);
    }

    public void StartWaitingTransition()
    {
        // With the fog end of 50 set on enable, the fog start is tweened to 49, clearing the fog
        // out to almost the far edge.
        SetFogDistance(RenderSettings.fogEndDistance-1);
        MoveToWaitingPosition();
    }

    private void SetDefaultFog()
    {
        RenderSettings.fog = true;
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogStartDistance = _defaultFogDistance;
        RenderSettings.fogEndDistance = 50f;
    }

    private void SetFogDistance(float fogDistance)
    {
        Hashtable hash = new Hashtable();
        // ValueTo tweens from the current fog start to the target over 1.75 seconds. It sends each
        // value by name to OnFogUpdate, which writes it back.
        hash.Add("time", 1.75f);
        hash.Add("from", RenderSettings.fogStartDistance);
        hash.Add("to", fogDistance);
        hash.Add("onupdate", "OnFogUpdate");

        iTween.ValueTo(this.gameObject, hash);
    }

    private void OnFogUpdate(float distance)
    {
        RenderSettings.fogStartDistance = distance;
    }

    public void AddLevelMesh(GameObject NextLevelMesh)
    {
        if (null != NextLevelMesh)
        {
            GameObject go = Instantiate(NextLevelMesh) as GameObject;
            go.transform.parent = transform;

            go.transform.localPosition = NextLevelMesh.transform.localPosition;
            go.transform.localRotation = NextLevelMesh.transform.localRotation;
            // Shrinks the copy by buttonScaleAmount; with the default 0.5 a unit-scale mesh ends
            // at half size. Position and rotation come from the source's local values.
            go.transform.localScale = go.transform.localScale * buttonScaleAmount;
        }
        else
            Debug.LogWarning("The next level mesh in the LevelManager has not been assigned!");
    }
    
    public void MoveToWaitingPosition()
    {
        Hashtable hash = new Hashtable();
        hash.Add("time",animationDuration);
        hash.Add("position",waitingPosition);
        hash.Add("easetype",iTween.EaseType.easeInOutSine);
        // The handler named here shows the button and adds the click delegate, so the button
        // cannot be pressed while this object is still moving.
        hash.Add("onComplete", "OnWaitingTweenComplete");
        iTween.MoveTo(this.gameObject,hash);
    }

    private void OnWaitingTweenComplete()
    {
        _uiButton.gameObject.SetActive(true);
        // Runs the attachment's update once right away, before the button is shown for the next
        // frame.
        _uiButton.GetComponent<AttachNGUItoWorld>().Update();
        _uiButton.onClick.Add(_onClickDelegate);
    }

    public void OnUIButtonClicked()
    {
        // Removing the delegate first lets the click act only once; another tap before the scene
        // changes does nothing.
        _uiButton.onClick.Remove(_onClickDelegate);

        if (SelectSound != null)
        {
            SelectSound.HandleEvent(this.gameObject);
        }
        
        GameMenu menu = GameObject.FindObjectOfType<GameMenu>();
        if(null != menu)
        {
            // Turns off the menu's Instigator object when a GameMenu is found in the scene.
            menu.Instigator.SetActive(false);
            menu = null;
        }

        LevelManager.Inst.NextScene();
        _uiButton.gameObject.SetActive(false);
    }
}
