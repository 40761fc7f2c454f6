/*
 * Publishes the icon atlas through a static instance set in Awake, and GetIconAtlas returns null
 * until an AtlasManager has woken.
 */
using UnityEngine;

public class AtlasManager : MonoBehaviour
{
    public static AtlasManager mInstance;
    public UIAtlas atlas_Icon;
    public UIAtlas atlas_Head;
    // Use this for initialization
    void Awake()
    {
        mInstance = this;
    }

    public static UIAtlas GetIconAtlas()
    {
        if (mInstance != null)
        {
            return mInstance.atlas_Icon;
        }
        return null;
    }
}
