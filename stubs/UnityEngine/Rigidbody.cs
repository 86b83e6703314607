// Stand-in for the Unity engine's Rigidbody, not its physics engine: a plain step that the loop runs after
// FixedUpdate. Forces and impulses change the velocity by the mass, gravity pulls, the velocity moves the
// position, FreezePositionY holds the height and torque turns the body about its up axis. No collisions.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionY = 4
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector3 centerOfMass;
        public RigidbodyConstraints constraints;

        Vector3 force, impulse;
        float torque, spin;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) impulse += force;
            else this.force += force;
        }

        /// <summary>The point is not used: the plain step turns the body by torque alone.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) =>
            AddForce(force, mode);

        public void AddTorque(Vector3 torque) => this.torque += torque.y;

        internal void Step()
        {
            float dt = Time.fixedDeltaTime;
            velocity += (force * dt + impulse) * (1f / mass) + Physics.gravity * dt;
            velocity *= 1f - drag * dt;
            spin = (spin + torque / mass * dt) * (1f - angularDrag * dt);
            var move = velocity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
            {
                velocity.y = move.y = 0f;
            }
            transform.position += move;
            transform.rotation = Quaternion.AngleAxis(spin * dt * 180f / System.MathF.PI, Vector3.up) * transform.rotation;
            force = impulse = Vector3.zero;
            torque = 0f;
        }
    }
}
