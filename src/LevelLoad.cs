/*
 * Animates a level's arrival and departure with iTween. On load it offsets the level root, the
 * next-level button and the foreground image planes, then after a short delay tweens each back
 * into place. Unload stops any running tween on the root and untags the manager and world. It then
 * slides the world and button off the other side while lowering the planes and fading the sun
 * rays, and the world tween's completion calls DestroyAction. Start must run before LoadAction,
 * because it caches the button, its resting position and the sun rays.
 */
using UnityEngine;
using System.Collections;

public class LevelLoad : CoreLoad
{
    public AkEvent LevelPanOutSound = null;
    public AkEvent LevelPanInSound = null;
    /// <summary>
    /// Seconds for the world and button tweens; other timings derive from it, such as 3.4 s for the
    /// button exit and 2.75 s for lowering the planes.
    /// </summary>
    public const float DURATION = 3.5f;

    /// <summary>
    /// Offset added to the level root on load: Translate adds it, so a root at the origin starts at
    /// (15,0,1), and TweenInWorld brings it back to zero.
    /// </summary>
    private Vector3 _StartPosition = new Vector3(15f, 0, 1f);
    /// <summary>
    /// Absolute target for the level root when it leaves, the mirror of the entry offset on x.
    /// </summary>
    private Vector3 _EndPosition = new Vector3(-15f, 0, 1f);
    /// <summary>
    /// Local position of the foreground image planes while hidden; the tween in keeps its z and
    /// raises y to 0.
    /// </summary>
    private Vector3 _PlaneStartPosition = new Vector3(0, -2f, -2.11f);

    private Vector3 _LevelButtonDefaultPosition;
    /// <summary>
    /// Offset added to the button on load, so it starts on the opposite side from the world.
    /// </summary>
    private Vector3 _StartLevelButtonPosition = new Vector3(-15f, 0, -0.5f);
    private GameObject _NextLevelButton;

    private GameObject _SunRays;

    private void Start()
    {
        _NextLevelButton = LevelManager.Inst.NextLevelButtonInstance.gameObject;
        // Resting position captured once in Start; TweenInLevelButton returns the button here
        // after LoadAction has offset it.
        _LevelButtonDefaultPosition = _NextLevelButton.transform.position;
        _SunRays = GameObject.FindGameObjectWithTag("SunRays");
    }

    public override void LoadAction()
    {
        _NextLevelButton.transform.Translate(_StartLevelButtonPosition);
        // Lifts the button out of the level root before the root is offset, so the root's move
        // does not carry the button along; LevelButtonInComplete puts it back under the root.
        _NextLevelButton.transform.parent = _NextLevelButton.transform.parent.parent;

        GameObject LevelObject = LevelManager.Inst.levelRoot;
        LevelObject.transform.Translate(_StartPosition);

        ImagePlaneTransitionManager ipm = SceneManager.Inst.GetComponent<ImagePlaneTransitionManager>();
        GameObject ForegroundImageObject = ipm.GetForegroundImages();
        ForegroundImageObject.transform.localPosition = _PlaneStartPosition;
        StartCoroutine(TransitionInWithDelay());
    }

    IEnumerator TransitionInWithDelay()
    {
        // Defers the tweens in by two frame ends plus 0.1 s after LoadAction has placed everything
        // at its start offsets.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.1f);

        TweenInLevelButton(_NextLevelButton);
        TweenInWorld(LevelManager.Inst.levelRoot);

        ImagePlaneTransitionManager ipm = SceneManager.Inst.GetComponent<ImagePlaneTransitionManager>();
        GameObject ForegroundImageObject = ipm.GetForegroundImages();
        TweenInForegroundPlanes(ForegroundImageObject);
    }

    public override void UnloadAction()
    {
        // Play sound of level sucking away into the gameboy
        if (LevelPanOutSound)
        {
            LevelPanOutSound.HandleEvent(gameObject);
        }

        ImagePlaneTransitionManager ipm = SceneManager.Inst.GetComponent<ImagePlaneTransitionManager>();
        GameObject ForegroundImageObject = ipm.GetForegroundImages();

        LevelManager Manager = LevelManager.Inst;
        // Stops any tween still running on the root, such as the win move from LevelWinAction,
        // before the exit tween starts on it.
        iTween.Stop(Manager.levelRoot);
        // Untagging lets a later FindGameObjectWithTag lookup, as LevelManager.Start does for
        // World, find the next level's objects instead of this outgoing one.
        Manager.tag = "Untagged";
        Manager.world.tag = "Untagged";

        TweenOutLevelButton(_NextLevelButton);
        TweenOutWorld(Manager.levelRoot);
        FadeSun(0);
        TweenOutForegroundPlanes(ForegroundImageObject);
    }

    public override void LevelWinAction()
    {
        // On a win the button starts its waiting transition and the root sinks to (0,-1,-0.55)
        // over 3 s; UnloadAction stops this move if it is still running.
        _NextLevelButton.GetComponent<NextLevelWorldButton>().StartWaitingTransition();

        LevelManager Manager = LevelManager.Inst;
        System.Collections.Hashtable hash = new System.Collections.Hashtable();
        hash.Add("time", 3f);
        hash.Add("position", new Vector3(0f, -1f, -0.55f));
        hash.Add("easetype", iTween.EaseType.easeInOutSine);

        iTween.MoveTo(Manager.levelRoot, hash);
    }

    public override void DestroyAction()
    {
        dispatchDestoryEvent();

        // The null check skips the button when it has already been destroyed.
        if (_NextLevelButton != null)
        {
            iTween.Stop(_NextLevelButton);
            Destroy(_NextLevelButton);
        }
        // Uses the LevelManager on this same GameObject rather than LevelManager.Inst, so both
        // components must share one object.
        iTween.Stop(GetComponent<LevelManager>().levelRoot);
        Destroy(GetComponent<LevelManager>().levelRoot);
    }

    // Private Functions
    void onUnloadTweenComplete(GameObject target)
    {
        // iTween calls this by name when TweenOutWorld finishes; whatever target is passed, the
        // whole level is torn down.
        DestroyAction();
    }

    private void TweenOutWorld(GameObject target)
    {
        System.Collections.Hashtable hash = new System.Collections.Hashtable();
        hash.Add("position", _EndPosition);
        hash.Add("time", DURATION);
        hash.Add("onCompleteTarget", gameObject);
        hash.Add("onComplete", "onUnloadTweenComplete");
        // The moved root is handed to the completion callback as its argument.
        hash.Add("oncompleteparams", target);
        hash.Add("easetype", iTween.EaseType.easeInOutCubic);

        iTween.MoveTo(target, hash);
    }

    private void TweenOutLevelButton(GameObject target)
    {
        Vector3 vec = target.transform.position;
        // Two-point path, first up and slightly forward, then far to the right: a button at y 2, z
        // 0 goes via (6,3,-0.5) to (26.5,1.5,0).
        Vector3[] path = new[] { 
            new Vector3(6f, vec.y + 1f, vec.z-.5f),
            new Vector3(26.5f, vec.y-.5f, vec.z) 
        };

        System.Collections.Hashtable hash = new System.Collections.Hashtable();

        hash.Add("path", path);
        // This is 0.1 s shorter than the world tween, so the button ends before the world's
        // completion destroys it.
        hash.Add("time", DURATION - 0.1f);
        hash.Add("easetype", iTween.EaseType.easeInOutCubic);

        iTween.MoveTo(target, hash);
    }

    private void TweenInWorld(GameObject target)
    {
        if (LevelPanInSound)
        {
            LevelPanInSound.HandleEvent(gameObject);
        }

        System.Collections.Hashtable hash = new System.Collections.Hashtable();
        hash.Add("position", Vector3.zero);
        hash.Add("time", DURATION);
        hash.Add("onCompleteTarget", gameObject);
        // iTween sends this message to this GameObject on finish, which dispatches the
        // load-complete event.
        hash.Add("onComplete", "onLoadActionTweenComplete");
        hash.Add("easetype", iTween.EaseType.easeOutCubic);

        iTween.MoveTo(target, hash);
    }

    private void TweenInForegroundPlanes(GameObject target)
    {
        System.Collections.Hashtable hash = new System.Collections.Hashtable();
        hash.Add("position", new Vector3(0f, 0f, _PlaneStartPosition.z));
        hash.Add("time", DURATION);
        // The planes start 0.25 s after the world and button.
        hash.Add("delay", 0.25f);
        hash.Add("easetype", iTween.EaseType.easeOutCubic);

        iTween.MoveTo(target, hash);
    }

    private void TweenOutForegroundPlanes(GameObject target)
    {
        System.Collections.Hashtable hash = new System.Collections.Hashtable();
        hash.Add("position", _PlaneStartPosition);
        // At 2.75 s, the planes are down well before the world exit ends.
        hash.Add("time", DURATION - 0.75f);
        hash.Add("easetype", iTween.EaseType.easeInOutCubic);

        iTween.MoveTo(target, hash);
    }

    private void TweenInLevelButton(GameObject target)
    {
        System.Collections.Hashtable hash = new System.Collections.Hashtable();
        hash.Add("position", _LevelButtonDefaultPosition);
        hash.Add("time", DURATION);
        hash.Add("onCompleteTarget", gameObject);
        // On finish the button is reparented under the level root, reversing the detach in
        // LoadAction.
        hash.Add("onComplete", "LevelButtonInComplete");
        hash.Add("easetype", iTween.EaseType.easeOutCubic);

        iTween.MoveTo(target, hash);
    }

    private void FadeSun(float alpha)
    {
        Renderer RendererObject = _SunRays.GetComponentInChildren<Renderer>();
        // Fades only the first renderer found under the sun rays, over 0.75 s; UnloadAction passes
        // 0 to hide them.
        iTween.FadeTo(RendererObject.gameObject, alpha, 0.75f);
    }

    private void onLoadActionTweenComplete()
    {
        dispatchLoadActionCompleteEvent();
    }

    private void LevelButtonInComplete()
    {
        _NextLevelButton.transform.parent = LevelManager.Inst.levelRoot.transform;
    }
}
