// Stand-in for UnityEngine's SpringJoint2D and ConstantForce2D: they hold their settings; the Physics2D step does not simulate them.
namespace UnityEngine
{
    public class SpringJoint2D : Behaviour
    {
        public float dampingRatio;
        public float frequency = 1f;
    }

    public class ConstantForce2D : Behaviour
    {
    }
}
