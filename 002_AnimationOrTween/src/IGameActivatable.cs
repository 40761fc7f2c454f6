/*
 * Contract for objects that can make themselves active and inactive.
 */
using UnityEngine;

public interface IGameActivatable
{
    void ActiveMyself();
    void InactiveMyself();
}
