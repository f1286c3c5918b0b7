// Stand-ins for Unity's Collider and BoxCollider: they keep their shape and enabled state; nothing collides.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
    }
}
