// A stand-in of Unity's engine for running the game's scripts here: no physics engine is rebuilt. A 2D
// point test stands in for raycasts, and a rigidbody integrates torque into its angular velocity.
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal abstract bool OverlapPoint(Vector2 point);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool OverlapPoint(Vector2 point)
        {
            var dx = point.x - transform.position.x;
            var dy = point.y - transform.position.y;
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// The only caller casts along Vector3.forward, which is zero in 2D, so the hit is a live
        /// collider that contains the origin, or none.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return new RaycastHit2D { collider = Engine.Live<Collider2D>().FirstOrDefault(c => c.enabled && c.OverlapPoint(origin)) };
        }
    }

    public enum ForceMode
    {
        Acceleration = 5
    }

    public class Rigidbody : Component
    {
        Vector3 m_Torque;

        public float maxAngularVelocity = 7;
        public Vector3 angularVelocity;

        /// <summary>
        /// The torque, in the body's own axes, is applied at the next physics step.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            m_Torque += transform.rotation.Rotate(torque);
        }

        internal void Step()
        {
            angularVelocity += m_Torque * Time.fixedDeltaTime;
            m_Torque = Vector3.zero;
            if (angularVelocity.magnitude > maxAngularVelocity)
            {
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            }
        }

        internal override string Describe()
        {
            return "spin " + Engine.Format(angularVelocity);
        }
    }
}
