/*
 * Sets up minimap display for the current map. Awake registers the singleton and finds the two map
 * reference objects and the parent panel by name. ShowminiMap picks the background sprite from
 * PlayerInfo.mapNum. AddMiniMap attaches a MiniMap component to a target and copies this manager's
 * sizes and transforms into it, so Awake must have run first.
 */
using UnityEngine;

public class MiniMapManager : MonoBehaviour
{
    private GameObject realMapLeftBottom, realMapRightTop, miniMapParent;
    public static MiniMapManager mInstance;
    public UISprite miniMap;
    public float miniMapHeight = 85;
    public float miniMapWidth = 143;
    private void Awake()
    {
        mInstance = this;
        realMapLeftBottom = GameObject.Find("MapLeftBottom");
        realMapRightTop = GameObject.Find("MapRightTop");
        miniMapParent = GameObject.Find("TopLeftPanel");
    }

    public void ShowminiMap()
    {
        // Map numbers below 10 are zero padded, so map 3 gives GUI_MiniMap_Map03 and map 12 gives
        // GUI_MiniMap_Map12.
        if (PlayerInfo.mapNum < 10)
        {
            miniMap.spriteName = "GUI_MiniMap_Map0" + PlayerInfo.mapNum;
        }
        else
        {
            miniMap.spriteName = "GUI_MiniMap_Map" + PlayerInfo.mapNum;
        }
        miniMap.MakePixelPerfect();
    }

    public MiniMap AddMiniMap(Transform target, int type, bool isMine)
    {
        // AddMiniMap reads from mInstance rather than this, so it uses the values of the last
        // manager that ran Awake.
        MiniMap mm = target.gameObject.AddComponent<MiniMap>();
        mm.miniMapHeight = mInstance.miniMapHeight;
        mm.miniMapWidth = mInstance.miniMapWidth;
        mm.realMapLeftBottom = mInstance.realMapLeftBottom.transform;
        mm.realMapRightTop = mInstance.realMapRightTop.transform;
        mm.miniMapParent = mInstance.miniMapParent.transform;
        mm.AddMiniMap(type, isMine);
        return mm;
    }
}
