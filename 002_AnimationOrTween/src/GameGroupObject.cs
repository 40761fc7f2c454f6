/*
 * Turns the component's own GameObject on or off.
 */
using UnityEngine;

public class GameGroupObject : MonoBehaviour, IGameActivatable
{
    public GameGroupObject()
    {
    }

    public void ActiveMyself()
    {
        gameObject.SetActive(true);
    }

    public void InactiveMyself()
    {
        gameObject.SetActive(false);
    }
}
