/*
 * Pressing K spawns a WeaponArrow prefab at instantiateTransform and launches it leftward, with
 * the velocity from FlyToTarget, in an arc that reaches target.
 */
using UnityEngine;

public class AiTest : MonoBehaviour
{

	public Transform target;
	public Transform instantiateTransform;
	public float v_x;
	public float v_y;

	// Use this for initialization
    void Start()
    {

    }
	
	// Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("k"))
        {
			GameObject bullet =Instantiate(Resources.Load("WeaponArrow"),instantiateTransform.position, instantiateTransform.rotation) as GameObject;
			FlyToTarget();
			bullet.rigidbody.velocity=new Vector3(-v_x,v_y, 0.0f);
			
        }
    }
	void FlyToTarget()
	{
		v_x = 10f;
		float flyTime = (instantiateTransform.position.x - target.position.x)/v_x;
		// Makes y0 + v_y·t − 4.9·t² equal the target's y. For example, start (20,0) and target
		// (0,0) give t = 2 and v_y = 9.8.
		v_y = target.position.y/flyTime - instantiateTransform.position.y/flyTime + 0.5f*9.8f*flyTime;
	}
}
