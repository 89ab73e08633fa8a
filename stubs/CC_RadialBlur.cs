// Plain stand-in of the CC_RadialBlur image effect, written for this project's scripts; not the
// effect's code. It keeps its settings; nothing is drawn.
using UnityEngine;

public class CC_RadialBlur : MonoBehaviour
{
    /// <summary>The strength of the blur, as the scripts tween it.</summary>
    public float amount;
}
