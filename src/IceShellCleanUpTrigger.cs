/*
 * On clean-up, reveals a hidden ice shell and scales it up, and fades water objects from a start
 * material to an end material; both run as iTween animations started together.
 */
using UnityEngine;
using System.Collections;
public class IceShellCleanUpTrigger : CleanUpTrigger
{
    public GameObject iceShell;
    public GameObject[] waterObjects;
    public MaterialTransition waterMaterialTransition;
    
    public float iceShellDuration = 2.0f;
    public float iceShellTargetScale = 1.0f;
    
    public float waterFadeDelay = 0.5f;
    public float waterDuration = 2.0f;
    
    public void Start()
    {
        if (iceShell == null)
        {
            Debug.LogError("You need to define the Ice Shell in this scene for things to work!!!!", this.gameObject);
            return;
        }
        // The shell stays invisible until TriggerCleanUp shows it.
        iceShell.renderer.enabled = false;
    }
    
    public override void TriggerCleanUp()
    {
        base.TriggerCleanUp();
        ScaleIceShell();
        AnimateWaterMaterial();
    }
    
    private void ScaleIceShell()
    {
        iceShell.renderer.enabled = true;
        Hashtable args = new Hashtable();
        args.Add("time", iceShellDuration);
        args.Add("scale", new Vector3(iceShellTargetScale, iceShellTargetScale, iceShellTargetScale));
        args.Add("easeType", iTween.EaseType.easeInOutSine);
        iTween.ScaleTo(iceShell, args);
    }
    
    private void AnimateWaterMaterial()
    {
        for (int i = 0; i < waterObjects.Length; i++)
        {
            // Every water object gets the same clone, so one lerp on it recolours them all and the
            // startMaterial asset is left unchanged.
            waterObjects[i].renderer.sharedMaterial = waterMaterialTransition.GetStartMaterialClone();
        }
        Hashtable args = new Hashtable();
        args.Add("time", waterDuration);
        args.Add("delay", waterFadeDelay);
        args.Add("from", 0.0f);
        args.Add("to", 1.0f);
        // After waterFadeDelay, iTween calls SetWaterLerp by name on each update with a value
        // easing from 0 to 1 over waterDuration.
        args.Add("onupdate", "SetWaterLerp");
        args.Add("easeType", iTween.EaseType.easeInOutSine);
        iTween.ValueTo(this.gameObject, args);
    }
    
    private void SetWaterLerp(float t)
    {
        SetMaterialLerp(waterMaterialTransition, t);
    }
    
    private void SetMaterialLerp(MaterialTransition transition, float t)
    {
        // At t = 0 the clone matches startMaterial and at t = 1 endMaterial; at 0.5 its values sit
        // halfway between the two.
        transition.GetStartMaterialClone().Lerp(transition.startMaterial, transition.endMaterial, t);
    }
}
