/*
 * Help panel that, when shown, flies in from the help button's position while growing from zero
 * scale over 0.3 seconds, then raises the click blocker if one exists.
 */
using UnityEngine;

public class SociatyHelp : GamePanel {

	public GameObject btn_Help;

	public override void Show (Vector3 vec3)
	{
		gameObject.transform.localPosition = new Vector3( 0, 0, -30 );
		Vector3 fromPos = new Vector3( btn_Help.transform.localPosition.x, btn_Help.transform.localPosition.y, -30 );
		iTween.MoveFrom( gameObject, iTween.Hash( "position", fromPos, "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true ) );
		iTween.ScaleFrom( gameObject, iTween.Hash( "scale", new Vector3( 0, 0, 0 ), "time", 0.3f, "easetype", iTween.EaseType.easeInBack, "islocal", true ) );
		if( CannotClick.mInstance != null ) {
			CannotClick.mInstance.Show( );
		}
		IsShow = true;
	}

	/// <summary>
	/// Returns null, so this panel exposes no UIPanel.
	/// </summary>
	public override UIPanel Panel {
		get {
			return null;
		}
	}

}
