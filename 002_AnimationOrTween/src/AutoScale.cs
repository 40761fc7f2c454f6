/*
 * When the screen is narrower than 5:3, Awake raises UIRoot's manual height so the 800x480
 * layout's width fits, and stores that height statically.
 */
using UnityEngine;

public class AutoScale : MonoBehaviour
{
    public float originallyWidth = 800;
    public float originallyHeight = 480;
    public UIRoot uiRoot;
    public static float currentAutoScaleHeigt;
    // Use this for initialization
    void Awake()
    {
        float currentHeight = Screen.height;
        float currentWidth = Screen.width;
        float currentScale = currentWidth / currentHeight;
        if (currentScale < (5f / 3f))
        {
            // On 1024x768 the ratio is 1.333, so 1.667/1.333 = 1.25 and the height becomes 600;
            // wider screens leave the static value unchanged.
            float neccessaryScale =(originallyWidth/originallyHeight) / currentScale;
            currentAutoScaleHeigt=uiRoot.manualHeight = (int)(originallyHeight * neccessaryScale);
        }
		
    }
}
