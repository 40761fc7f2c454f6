/*
 * Shows a progress bar with a message. Show(string) activates and places it, each AddProgressValue
 * adds 1/step, and Hide resets and deactivates it.
 */
using UnityEngine;

public class ProgressInfo : GameComponent
{

    public UISlider progress;
    public UILabel info;

    /// <summary>
    /// Set how many steps fill the bar before progress starts.
    /// </summary>
    public static float step = 1f;

    public static ProgressInfo mInstance=null;

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        progress.sliderValue = 0;
        InactiveMyself();
    }

    public override void Show(Vector3 vec3)
    {
        gameObject.transform.localPosition = vec3;
    }

    public void AddProgressValue()
    {
        // With step 4, four calls bring the slider from 0 to 1.
        progress.sliderValue += 1.0f / step;
    }

    public void Show(string message)
    {
        gameObject.SetActive(true);
        gameObject.transform.localPosition=new Vector3(0f,0f,-201f);
        info.text = message;
        IsShow = true;
    }

    public override void Hide(Vector3 vec3)
    {
        gameObject.transform.localPosition = vec3;
        progress.sliderValue = 0f;
        gameObject.SetActive(false);
        IsShow = false;
    }


}
