/*
 * Cross-fades four background and foreground sprites with iTween. CleanUp puts the clean sprites
 * above the dirty ones and fades them to full alpha, while Remove fades all four to zero and
 * destroys the object after duration. Each fade tweens a color and calls one of the Set*Color
 * methods by name at every step.
 */
using UnityEngine;
using System.Collections;

public class BackgroundPlanes : MonoBehaviour
{
    public SpriteRenderer backgroundClean, backgroundDirty, foregroundClean, foregroundDirty;

    /// <summary>
    /// Only layerOrderEnd is initialized, so layerOrderStart is 0. CleanUp puts the clean sprites at
    /// order 1 and the dirty ones at 0. Remove puts the clean sprites at 2 and the dirty ones at 1.
    /// </summary>
    private int layerOrderStart, layerOrderEnd = 1;
    public float duration = 1.0f, delay;

	public void CleanUp()
    {
        SetLayerOrder(layerOrderEnd, 0);

        ColorFader(backgroundClean, 1f, "SetCleanBgColor");
        ColorFader(foregroundClean, 1f, "SetCleanForegroundColor");
    }

    public void Remove()
    {
        SetLayerOrder(layerOrderEnd, 1);
        
        ColorFader(backgroundClean, 0f, "SetCleanBgColor");
        ColorFader(backgroundDirty, 0f, "SetDirtyBgColor");
        ColorFader(foregroundClean, 0f, "SetCleanForegroundColor");
        ColorFader(foregroundDirty, 0f, "SetDirtyForegroundColor");
        
        // Waits the full fade duration so the fades finish before the object is destroyed.
        StartCoroutine(DestroyWithDelay(duration));
    }

    /// <summary>
    /// Clean sprites get layerOrder plus offset and dirty ones layerOrderStart plus offset, so the
    /// clean pair draws above the dirty pair.
    /// </summary>
    private void SetLayerOrder(int layerOrder, int offset)
    {
        backgroundClean.sortingOrder = layerOrder + offset;
        backgroundDirty.sortingOrder = layerOrderStart + offset;
        foregroundClean.sortingOrder = layerOrder + offset;
        foregroundDirty.sortingOrder = layerOrderStart + offset;
    }

    private void ColorFader(SpriteRenderer renderer, float alpha, string updateMethod)
    {
        // Only alpha changes; the tween starts from the renderer's current color.
        Color endColor = new Color(renderer.color.r, renderer.color.g, renderer.color.b, alpha);
        
        Hashtable fadeHash = new Hashtable();
        fadeHash.Add("time", duration);
        fadeHash.Add("from", renderer.color);
        fadeHash.Add("to", endColor);
        fadeHash.Add("includechildren", false);
        fadeHash.Add("onupdatetarget", gameObject);
        // iTween finds the callback by method name on this object, so renaming a Set*Color method
        // stops its fade.
        fadeHash.Add("onupdate", updateMethod);
        
        iTween.ValueTo(gameObject, fadeHash);
    }
    
    private void SetCleanBgColor(Color color)
    {
        backgroundClean.color = color; 
    }
    
    private void SetDirtyBgColor(Color color)
    {
        backgroundDirty.color = color;
    }

    private void SetDirtyForegroundColor(Color color)
    {
        foregroundDirty.color = color;
    }

    private void SetCleanForegroundColor(Color color)
    {
        foregroundClean.color = color;
    }

    /// <summary>
    /// The parameter, not the delay field, sets the wait; Remove passes duration.
    /// </summary>
    private IEnumerator DestroyWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);   
    }
}
