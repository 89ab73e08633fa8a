// Plain stand-in of the Unity engine: the camera, written for this project's scripts (not the
// engine's code). Nothing is drawn; it is a perspective camera from its transform (looking along
// +Z with +Y up, left-handed as in Unity; the transform's scale is ignored), with a vertical field
// of view, the aspect of Screen.width/height and screen pixels counted from the bottom-left.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [field: SerializeField] public float fieldOfView { get; set; } = 60f;
        /// <summary>Rays from the screen start on this plane, as in the engine.</summary>
        [field: SerializeField] public float nearClipPlane { get; set; } = 0.3f;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return Engine.Objects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);
            }
        }

        float aspect { get { return (float)Screen.width / Math.Max(1, Screen.height); } }
        float tanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>The direction in camera space through a screen point, with z = 1.</summary>
        Vector3 ViewDirection(Vector3 screen)
        {
            float x = 2f * screen.x / Math.Max(1, Screen.width) - 1f, y = 2f * screen.y / Math.Max(1, Screen.height) - 1f;
            return new Vector3(x * tanHalfFov * aspect, y * tanHalfFov, 1f);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 d = transform.rotation * ViewDirection(position);
            return new Ray(transform.position + d * nearClipPlane, d);
        }

        /// <summary>x and y in pixels; z is the depth in front of the camera, in world units.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = v.x / (v.z * tanHalfFov * aspect), y = v.y / (v.z * tanHalfFov);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, v.z);
        }

        /// <summary>The world point under the screen point at the depth given by its z.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewDirection(position) * position.z);
        }
    }
}
