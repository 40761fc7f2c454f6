/*
 * Makes lagSlider trail folwSlider downward at one third of the range per second, but jump up at
 * once whenever the followed value is higher.
 */
using UnityEngine;

public class LagSliderValue : MonoBehaviour {
	public UISlider folwSlider;
	public UISlider lagSlider;
    // Update is called once per frame
    void Update()
    {
        if (lagSlider.sliderValue > folwSlider.sliderValue)
            lagSlider.sliderValue -= Time.deltaTime / 3;
        else
            lagSlider.sliderValue = folwSlider.sliderValue;
    }
}
