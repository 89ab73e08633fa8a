using UnityEngine;

public class NodeVisualDescriptor : MonoBehaviour
{
    // GameObject containing a mesh renderer that represents the visual prefab for nav nodes
    public GameObject VisualObject;

    public GameObject GetVisualObject()
    {
        return VisualObject;
    }

    /// <summary>
    /// Logs when VisualObject is unassigned, but the return below still reads its transform.
    /// </summary>
    public Transform GetVisualTransform()
    {
        if (VisualObject == null)
        {
            Debug.Log("No Visual Object for visual descriptor on object: " + this.gameObject.name);
        }

        return VisualObject.transform;
    }   
}
