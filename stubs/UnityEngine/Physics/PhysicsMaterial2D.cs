// Stand-in for UnityEngine's PhysicsMaterial2D: bounciness and friction of a 2D collider's surface.
namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
        public float friction = 0.4f;
    }
}
