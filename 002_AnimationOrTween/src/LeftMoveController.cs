/*
 * Slides its own GameObject along local x through static Show and Hide, which do nothing until
 * Awake has stored an instance. Show tweens to x 0 over half a second; Hide jumps straight to x
 * -500.
 */
using UnityEngine;

public class LeftMoveController : MonoBehaviour
{
		public static LeftMoveController mInstance;
	
		void Awake ()
		{
				mInstance = this;
		}
		
		public static void Show ()
		{
				if (mInstance) {
						mInstance.ShowPanel ();
				}
		}
	
		void ShowPanel ()
		{
				iTween.MoveTo (this.gameObject, iTween.Hash ("x", 0, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
		}
	
		public static void Hide ()
		{	
				if (mInstance) {
						mInstance.HidePanel ();
				}
		}
	
		void HidePanel ()
		{	
				iTween.MoveTo (this.gameObject, iTween.Hash ("x", -500f, "time", 0f, "easetype", iTween.EaseType.linear, "islocal", true));
		}
}
