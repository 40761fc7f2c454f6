/*
 * Animates a bomb by swapping between two texture frames. When it collides with the base it starts
 * the base explosion coroutine and explodes; on the ground it just explodes; on anything else it
 * vanishes without an explosion.
 */
using UnityEngine;

[System.Serializable]
public class BombMove : MonoBehaviour
{
	private float animateTimer = 0.0F;
	public float animateInterval = 0.25F;
	private float iAnimFrame = 0.5F;

	public GameObject bombExplosion;

	public virtual void  Update ()
	{
		animateTimer += Time.deltaTime;
		
		if (animateTimer > animateInterval)
		{
			animateTimer = 0.0F;
			// This alternates between 0.5 and 0.0, picking one half of the texture or the other.
			iAnimFrame = 0.5F - iAnimFrame;
			
			renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(iAnimFrame, 0.0F));
		}
	}

	public virtual void OnCollisionEnter(Collision other)
	{
		if (other.collider.name == "base")
		{
			InvaderControl invader = (InvaderControl) FindObjectOfType(typeof(InvaderControl));
			invader.StartCoroutine(invader.BaseExplode());
			Explode();
		}
		else if (other.collider.name == "Ground")
		{
			Explode();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public virtual void Explode()
	{
		// The explosion spawns 1.5 units toward negative z from the bomb.
		Instantiate(bombExplosion, transform.position - Vector3.forward * 1.5f, Quaternion.identity);
		Destroy (gameObject);
	}
}
