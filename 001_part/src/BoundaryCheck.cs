/*
 * Reverses the shared invader direction on trigger entry, but only while that direction still
 * equals this edge's dir.
 */
using UnityEngine;

[System.Serializable]
public class BoundaryCheck : MonoBehaviour
{
	public int dir;

	public virtual void OnTriggerEnter()
	{
	   if (InvaderControl.iDirection == dir)
	       InvaderControl.iDirection = -dir;
	}
}
