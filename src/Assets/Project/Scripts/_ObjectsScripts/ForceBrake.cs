/*
 * Trigger zone that applies an impulse along the entering collider's forward axis to its parent's
 * rigidbody on every physics step the collider stays inside.
 */
using UnityEngine;

public class ForceBrake : MonoBehaviour
{
    public float Force = -1500;

    void OnTriggerStay(UnityEngine.Collider triggerCollider)
    {

        // A negative force brakes only colliders tagged Ai moving faster than 15; a positive force
        // boosts any collider moving slower than 40.
        if (Force < 0)
        {
            if (triggerCollider.CompareTag("Ai"))
            {
                if (triggerCollider.transform.parent.rigidbody.velocity.magnitude > 15)
                    triggerCollider.transform.parent.rigidbody.AddForce(triggerCollider.transform.forward * Force, ForceMode.Impulse);
            }
        }
        else
        {
            if (triggerCollider.transform.parent.rigidbody.velocity.magnitude < 40)
                triggerCollider.transform.parent.rigidbody.AddForce(triggerCollider.transform.forward * Force, ForceMode.Impulse);
        }

    }

}
