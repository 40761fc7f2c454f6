/*
 * Turns fog off while this camera renders and sets it back on afterwards, so this camera draws
 * without fog.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera)), AddComponentMenu("Rendering/Fog Layer"), Serializable]
public class NoFogLayer : MonoBehaviour
{
    public virtual void OnPreRender()
    {
        RenderSettings.fog = false;
    }

    public virtual void OnPostRender()
    {
        RenderSettings.fog = true;
    }
}
