/*
 * Forwards trigger entry and exit by colliders on layers 15 or 17 to that object as OnEdgeEnter or
 * OnEdgeExit messages carrying this trigger's edgeType, ignoring objects without a receiver.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
    public EdgeType edgeType;
	void OnTriggerEnter (Collider other)
	{
        if (other.gameObject.layer == 15 || other.gameObject.layer == 17)
        {
            other.SendMessage("OnEdgeEnter", edgeType, SendMessageOptions.DontRequireReceiver);
        }
	}

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 15 || other.gameObject.layer == 17)
        {
            other.SendMessage("OnEdgeExit", edgeType, SendMessageOptions.DontRequireReceiver);
        }
    }
}
