// Plain stand-in of the Unity engine: physics, plain.
namespace UnityEngine
{
    public static class Physics
    {
        internal static void Step() { }
        internal static void Reset() { }
        internal static void ActivationChanged(GameObject g) { }
        internal static void Removed(Component c) { }
    }
}
