using UnityEngine;

/// <summary>
/// The icon that flies from an item to where it goes (a slot, the cart) when it is moved. It lives
/// on the kept "Cursor_DontDestroy" object: Set shows the sprite at the start and moves the object
/// to the end in half a second, Clear hides it. Without a cursor in the scene both do nothing.
/// </summary>
public class ItemCursor : MonoBehaviour
{
	static ItemCursor mInstance;

	public UISprite icon;

	private const float FlyTime = 0.5f;
	private Vector3 from;
	private Vector3 to;
	private float time = -1f;

	void Awake()
	{
		mInstance = this;
		icon.enabled = false;
	}

	public static void Set(UIAtlas atlas, string spriteName, Transform from, Transform to)
	{
		Set(atlas, spriteName, from.position, to.position);
	}

	public static void Set(UIAtlas atlas, string spriteName, Vector3 from, Vector3 to)
	{
		if (mInstance == null) return;
		mInstance.icon.atlas = atlas;
		mInstance.icon.spriteName = spriteName;
		mInstance.icon.enabled = true;
		mInstance.from = from;
		mInstance.to = to;
		mInstance.time = 0f;
		mInstance.transform.position = from;
	}

	public static void Clear()
	{
		if (mInstance == null) return;
		mInstance.icon.enabled = false;
		mInstance.time = -1f;
	}

	void Update()
	{
		if (time < 0f) return;
		time += Time.deltaTime;
		transform.position = Vector3.Lerp(from, to, time / FlyTime);
	}
}
