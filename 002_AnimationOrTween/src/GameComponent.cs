/*
 * Tweens the object to a local position over 0.3 seconds with easeInBack easing. IsShow is set
 * immediately, before the tween finishes.
 */
using UnityEngine;

public class GameComponent : GameGroupObject, IGameInfoModule
{
    public GameComponent()
    {
    }

    public virtual void Show(Vector3 vec3)
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", vec3, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        IsShow = true;
    }

    public virtual void Hide(Vector3 vec3)
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", vec3, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        IsShow = false;
    }

    public bool IsShow { get; set; }
}
