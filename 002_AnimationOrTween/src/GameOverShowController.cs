/*
 * Shows the end-of-game panel: moves it to its parent's origin, then picks the win or lose sprite
 * and animation clip, and on a loss also increments Manager.Player.LoseNumber.
 */
using UnityEngine;

public class GameOverShowController : MonoBehaviour
{
		public UISprite sprite;
		public Animation animation;
		public static GameOverShowController mInstance;
	
		void Awake ()
		{
				mInstance = this;
		}
	
		public void Show (bool _isWin)
		{
				transform.localPosition = new Vector3 (0, 0, 0);
		
				if (_isWin) {
						sprite.spriteName = "GUI_Icon_GOWin";	
						animation.Play ("GE_WLabel");					
				} else {
						Manager.Player.LoseNumber++;
			
						sprite.spriteName = "GUI_Icon_GOLose";		
						animation.Play ("GE_LLabel");		
				}						
				sprite.MakePixelPerfect ();
		}
}
