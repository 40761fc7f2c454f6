/*
 * Base for sliding UI panels. Show and Hide tween the object to a local position over 0.3 s, while
 * the Immediate variants jump there. The subclass-supplied Panel is enabled before showing and
 * disabled after an animated hide. onShow and onHide receive IsShow as it was before the change.
 */
using UnityEngine;
public abstract class GamePanel : GameGroupObject , IGameInfoModule {
    public bool IsShow {
        get;
        set;
    }
    public event ShowEventHandler onShow;
    public event ShowEventHandler onHide;
    /// <summary>
    /// 当前的显示面板
    /// </summary>
    public abstract UIPanel Panel{ get; }

    public virtual void Show( Vector3 vec3){
        ShowPanel();
        iTween.MoveTo( gameObject, iTween.Hash("position", vec3, "time" , 0.3f, "easetype" , iTween.EaseType.easeOutBounce,"islocal" , true) );

        if( onShow != null )
            onShow ( IsShow );
        IsShow = true;
    }

    public virtual void ShowImmediate( Vector3 vec3 ){
        ShowPanel();
        gameObject.transform.localPosition = vec3;
    
        if( onShow != null )
            onShow ( IsShow );
        IsShow = true;
    }

    public virtual void HideImmediate( Vector3 vec3 ){
        gameObject.transform.localPosition = vec3;

        if( onHide != null )
            onHide ( IsShow );
        IsShow = false;
    }

    /// <summary>
    /// iTween's oncomplete calls HidePanel on this object when the tween ends, so the panel
    /// disappears only after sliding out.
    /// </summary>
    public virtual void Hide( Vector3 vec3 ){
        //动画结束后隐藏面板
        iTween.MoveTo( gameObject, iTween.Hash("position", vec3, "time" , 0.3f, "easetype" , iTween.EaseType.easeInBack,"islocal" , true, "oncomplete", "HidePanel") );	

        if( onHide != null )
            onHide ( IsShow );
        IsShow = false;
    }

    public virtual void HidePanel(){
        if( Panel != null )
            Panel.enabled = false;
    }

    public virtual void ShowPanel(){
        if( Panel != null )
            Panel.enabled = true;
    }
}
