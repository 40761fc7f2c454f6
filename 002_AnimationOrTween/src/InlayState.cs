using UnityEngine;

/// <summary>
/// Socketing actions, with Disable as the zero default.
/// </summary>
public enum InlayState
{
    Disable = 0,
    Inlay = 1,
    Remove = 2
}
