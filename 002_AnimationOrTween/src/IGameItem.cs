/*
 * Generic contract for entries that take an item of type T and respond to a context-menu request
 * at a position.
 */
using DB.Model;
using UnityEngine;

public interface IGameItem<T>
{
    void SetItem(T item);
    void OnCentextMenu(Vector3 vec3);
}
