// Stand-in for UnityEngine (Unity engine): Rigidbody and joints, stored values only (no simulation).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        // A force acts for one fixed step: the velocity changes by force * fixedDeltaTime (a mass of 1).
        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
            {
                velocity += force * Time.fixedDeltaTime;
            }
        }

        public void AddTorque(Vector3 torque)
        {
            if (!isKinematic)
            {
                angularVelocity += torque * Time.fixedDeltaTime;
            }
        }

        // Pushes away from the explosion, falling off linearly to nothing at the radius; the push
        // direction is taken from a point upwardsModifier below the explosion.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f)
        {
            Vector3 away = transform.position - (explosionPosition + Vector3.down * upwardsModifier);
            float distance = (transform.position - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce((away.sqrMagnitude > 0f ? away.normalized : Vector3.up) * (explosionForce * falloff));
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public class CharacterJoint : Joint
    {
    }
}
