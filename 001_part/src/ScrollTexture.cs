/*
 * Scrolls the main texture vertically by scrollspeed per second, accumulating the offset in a
 * private field.
 */
using System;
using UnityEngine;

[Serializable]
public class ScrollTexture : MonoBehaviour
{
    public float scrollspeed;
    private Vector2 offset;

    public ScrollTexture()
    {
        this.scrollspeed = 1f;
    }

    public virtual void Update()
    {
        this.offset.y = this.offset.y + (this.scrollspeed * Time.deltaTime);
        base.renderer.material.SetTextureOffset("_MainTex", this.offset);
    }
}
