// Stand-in for UnityEngine's Rigidbody: a 3D body the Physics step moves by MovePosition, or under gravity when not kinematic.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public Vector3 velocity;

        internal bool moving;
        internal Vector3 moveTarget;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        // the body reaches it at the next physics step
        public void MovePosition(Vector3 target) { moveTarget = target; moving = true; }
    }
}
