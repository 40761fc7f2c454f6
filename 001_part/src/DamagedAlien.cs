/*
 * On any collision, spawns an explosion, stops particle emission, and parks the alien 1000 units
 * up with its rigidbody asleep.
 */
using UnityEngine;

[System.Serializable]
public class DamagedAlien : MonoBehaviour{
	public GameObject alienExplosion;
	
	public void OnCollisionEnter (){
		Instantiate(alienExplosion,transform.position,Quaternion.identity);
		particleEmitter.emit = false;
		Vector3 alienPos = transform.position;
		alienPos.y = transform.position.y+1000;
		transform.position = alienPos;
		rigidbody.Sleep();
	}
}
