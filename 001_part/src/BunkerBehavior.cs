/*
 * Erodes the bunker wherever a missile or bomb stays in its trigger. A ray cast toward positive z
 * from in front of the object finds the texel it hit. If that texel is opaque, a hole pattern is
 * stamped into the bunker's private texture copy and the object is made to explode.
 */
using UnityEngine;

[System.Serializable]
public class BunkerBehavior : MonoBehaviour
{
	private Texture2D newTexture;
	public Texture2D hole;
	private Color[] holeTexArray;
	
	public GameObject explosion;

	public virtual void Start()
	{
		//clone the texture so that it can be modified and we don't effect other instantiated copies of this material
		newTexture = (Texture2D) Instantiate(renderer.material.mainTexture);
		renderer.material.mainTexture = newTexture;
		
		//get hole array of colors
		holeTexArray = hole.GetPixels();
	}

	 public virtual void OnTriggerEnter (Collider other)
	 {
	     
	 }
	 
	 public virtual void OnTriggerStay(Collider other)
	 {	     
	     var hitpoint = other.transform.position - Vector3.forward * 2.0f;
	     // The code tries the object's point first, then 0.01 above it, then 0.01 below it, and
	     // stops at the first point that erodes.
	     if (CheckPoint(hitpoint, other) == false)
			if (CheckPoint(hitpoint + Vector3.up * 0.01f, other) == false)
				CheckPoint(hitpoint - Vector3.up * 0.01f, other);
	 }
	 
	 public virtual bool CheckPoint(Vector3 hitpoint, Collider other)
	 {
		 RaycastHit hit;
		 if (Physics.Raycast(hitpoint, Vector3.forward, out hit, 5))
         {		
			Texture2D tex = (Texture2D) renderer.material.mainTexture;
			Vector2 point = hit.textureCoord;
			int x = (int) (point.x * tex.width);
			int y = (int) (point.y * tex.height);
			
			// Transparent texels are already holes, so only an opaque hit erodes and counts as a
			// hit.
			if (tex.GetPixel(x, y).a != 0.0f)
			{
				int iDir = 1;
				// The stamp starts half a hole before the hit and walks forward, or half a hole
				// after it and walks backward, which mirrors the pattern at random.
				if (Random.value > 0.5f)
					{ x -= hole.width / 2; y -= hole.height / 2; }
				else
					{ iDir = -1; x += hole.width / 2; y += hole.height / 2; }
				
	 			int tempx = x;
				for (int j = 0 ; j < hole.height; j++)
				{
					x = tempx;
					for (int i = 0 ; i < hole.width; i++)
					{
						float alpha = holeTexArray[i + j * hole.width].a;
						Color tempColor = tex.GetPixel(x,y);

						// Texels that are fully opaque in the pattern are skipped, and so are
						// texels already transparent in the bunker.
						if (alpha != 1.0F && tempColor.a != 0.0F)
						{
							tempColor.a = alpha;
							tex.SetPixel(x, y, tempColor);
						}
						x += iDir;
					}
					y += iDir;
				}		
				tex.Apply();
				// Any object not named as a missile clone is treated as a bomb.
				if (other.name == "missile(Clone)")
				{
					MissileMove m = (MissileMove) other.GetComponent(typeof(MissileMove));
					m.Explode();
				}
				else
				{
					BombMove b = (BombMove) other.GetComponent(typeof(BombMove));
					b.Explode();
				}
				return true;
			}
		}
		return false;
	 }
}
