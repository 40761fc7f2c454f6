using UnityEngine;

/// <summary>
/// Choices of which transform parts to serialize, from position alone to all.
/// </summary>
public enum OnSerializeTransform
{
    OnlyPosition = 0,
    OnlyRotation = 1,
    OnlyScale = 2,
    PositionAndRotation = 3,
    All = 4
}
