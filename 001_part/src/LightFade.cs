/*
 * Fades the attached light from over-bright white down to black over about two seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class LightFade : MonoBehaviour
{
    public float lightfade;

    public LightFade()
    {
        this.lightfade = 2f;
    }

    public virtual void Update()
    {
        base.light.color = new Color(this.lightfade, this.lightfade, this.lightfade, 1f);
        this.lightfade = this.lightfade - Time.deltaTime;
        // The clamp keeps the value between 0 and 2, so the light stays black once it reaches 0.
        this.lightfade = Mathf.Clamp(this.lightfade, 0f, 2f);
    }
}
