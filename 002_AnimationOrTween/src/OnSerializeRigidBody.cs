using UnityEngine;

/// <summary>
/// Choices of which rigidbody velocities to serialize: linear, angular or both.
/// </summary>
public enum OnSerializeRigidBody
{
    OnlyVelocity = 0,
    OnlyAngularVelocity = 1,
    All = 2
}
