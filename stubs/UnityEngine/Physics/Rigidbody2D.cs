// Stand-in for UnityEngine's Rigidbody2D and RigidbodyType2D: a body the Physics2D step moves under gravity, drag and forces.
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool simulated = true;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float gravityScale = 1f;

        Vector2 mVelocity;
        float mAngularVelocity;
        internal Vector2 force;
        internal float torque;
        internal bool asleep, moving;
        internal Vector2 moveTarget;

        public Vector2 velocity { get { return mVelocity; } set { mVelocity = value; asleep = false; } }
        // degrees per second
        public float angularVelocity { get { return mAngularVelocity; } set { mAngularVelocity = value; asleep = false; } }
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // degrees about z
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        // the body reaches it at the next physics step
        public void MovePosition(Vector2 target) { moveTarget = target; moving = true; asleep = false; }
        // applied over the next physics step
        public void AddForce(Vector2 f) { force += f; asleep = false; }
        public void AddTorque(float t) { torque += t; asleep = false; }
        public void Sleep() { asleep = true; }
        public void WakeUp() { asleep = false; }

        internal bool Dynamic => bodyType == RigidbodyType2D.Dynamic;
    }
}
