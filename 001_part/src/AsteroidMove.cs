/*
 * Places an asteroid at a random height and depth on one of two x positions, then gives it a
 * random scale, mesh, mass, speed along x and spin. It destroys itself on leaving a trigger
 * volume.
 */
using UnityEngine;

[System.Serializable]
public class AsteroidMove : MonoBehaviour
{
	public float lowSpeed = 2.0f;
	public float highSpeed = 10.0f;
	public Mesh[] newMesh;
	public float lowScale = 0.25F;
	public float highScale = 2.0F;
	public float maxTorque = 20.0F;	
	
	public virtual void  Start ()
	{
		transform.position = new Vector3(-1100.0F, Random.Range(15.0F, 45.0F), Random.Range(110.0F, 160.0F));
		// Half the asteroids are shifted to x = -880.
		if (Random.value > 0.5F) {
			Vector3 position = transform.position;
			position.x = transform.position.x + 220.0F;
			transform.position = position;
		}
		
		var newScale = (float) Random.Range(lowScale, highScale);
		transform.localScale = new Vector3(newScale, newScale, newScale);	
		((MeshFilter) GetComponent( typeof(MeshFilter) ) ).mesh = newMesh[Random.Range(0,newMesh.Length)];
		// Mass scales with the square of the size and torque with the cube; at scale 2, mass is
		// multiplied by 4 and maxTorque by 8.
		rigidbody.mass *= (newScale * newScale);
		maxTorque *= (newScale * newScale * newScale);
		
		var newSpeed = Random.Range(lowSpeed, highSpeed);
		// Only asteroids shifted to -880 pass this test, so they travel toward negative x, while
		// those left at -1100 travel toward positive x.
		if (transform.position.x > -950)
			newSpeed = -newSpeed;
		
		Vector3 velocity = rigidbody.velocity;
		velocity.x = newSpeed;
		rigidbody.velocity = velocity;
		
		rigidbody.AddTorque(new Vector3(Random.Range(-maxTorque, maxTorque), 
		                                Random.Range(-maxTorque, maxTorque), 
		                                Random.Range(-maxTorque, maxTorque)));
	}
	
	public virtual void  OnTriggerExit ()
	{
		Destroy(gameObject);
	}
}
