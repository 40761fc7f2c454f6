/*
 * Contract for a panel shown or hidden at a position, reporting whether it is showing.
 */
using UnityEngine;

public interface IGameInfoModule
{
    void Show(Vector3 vec3);
    void Hide(Vector3 vec3);
    bool IsShow { get; set; }
}
