using UnityEngine;

/// <summary>
/// The destructible terrain. The fighters stand on the map's texture (layer 14): where its alpha is 0 there is
/// no ground. SetHole looks along +z from the blast point, as PlayerController.CheckColor does, and clears the
/// alpha of the map's pixels in a disc round the spot it meets; the bullet's hole is the disc's radius in
/// pixels.
/// </summary>
public class TerrainHole : MonoBehaviour
{
	public static TerrainHole mInstance;

	private int layerMask = 1 << 14;

	void Awake()
	{
		mInstance = this;
	}

	/// <summary>
	/// _collider is the bullet's own. A blast that meets no map (over a gap, or off the map's edge) cuts
	/// nothing.
	/// </summary>
	public void SetHole(Vector3 _position, Collider _collider)
	{
		RaycastHit hit;
		if (!Physics.Raycast(_position, Vector3.forward, out hit, Mathf.Infinity, layerMask))
		{
			return;
		}

		Texture2D mapTexture = (Texture2D)hit.transform.gameObject.renderer.material.mainTexture;
		int centerX = Mathf.RoundToInt(hit.textureCoord.x * mapTexture.width);
		int centerY = Mathf.RoundToInt(hit.textureCoord.y * mapTexture.height);
		int radius = _collider.GetComponent<BulletScript>().hole;

		// Pixels past the texture's edge are left out rather than wrapped to the other side.
		for (int x = Mathf.Max(0, centerX - radius); x <= Mathf.Min(mapTexture.width - 1, centerX + radius); x++)
		{
			for (int y = Mathf.Max(0, centerY - radius); y <= Mathf.Min(mapTexture.height - 1, centerY + radius); y++)
			{
				if ((x - centerX) * (x - centerX) + (y - centerY) * (y - centerY) <= radius * radius)
				{
					Color _c = mapTexture.GetPixel(x, y);
					_c.a = 0;
					mapTexture.SetPixel(x, y, _c);
				}
			}
		}
		mapTexture.Apply();
	}
}
