// Stand-in for the Ungamed Dismember asset (DismemberManager, GenericDismembering, IAttack): only what src/ calls.
using UnityEngine;

namespace Ungamed.Dismember
{
    /// <summary>Marks a weapon script as an attack.</summary>
    public interface IAttack
    {
    }

    /// <summary>The health of a body whose limbs can be cut off.</summary>
    public class DismemberManager : MonoBehaviour
    {
        public float health = 100f;

        public bool isDead { get { return health <= 0f; } }

        public float GetHealth()
        {
            return health;
        }
    }

    /// <summary>A limb: damage to it is taken from the DismemberManager at or above it.</summary>
    public class GenericDismembering : MonoBehaviour
    {
        /// <summary>
        /// Takes amount from the body's health (not below 0) and pushes the limb's Rigidbody by force;
        /// a limb of a dead body comes off (is unparented).
        /// </summary>
        public void Damage(float amount, Vector3 force, bool canDismember)
        {
            var body = GetComponentInParent<DismemberManager>();
            if (body != null) body.health = Mathf.Max(0f, body.health - amount);

            var rigidbody = GetComponent<Rigidbody>();
            if (rigidbody != null) rigidbody.AddForce(force, ForceMode.Impulse);

            if (body != null && body.isDead && transform.parent != null)
                transform.SetParent(null, true);
        }
    }
}
