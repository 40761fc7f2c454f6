/*
 * Contract for objects that can be switched on and off.
 */
using UnityEngine;

public interface IDisable
{
    void Enable();
    void Disable();
}
