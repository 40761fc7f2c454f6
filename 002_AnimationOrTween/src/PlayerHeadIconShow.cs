/*
 * Drives one small player icon with an HP bar: SetMaxHP fixes the scale, the other HP calls move
 * the slider, and isSameGroup picks one of two bar sprite pairs.
 */
using UnityEngine;

public class PlayerHeadIconShow : MonoBehaviour
{
		
        public UISprite sprite_icon;
		public UISlider slider_Blood;
		public UISprite sprite_before;
		public UISprite sprite_back;

        public int maxHitPoint;

		private bool _isSameGroup;

		private int _currentHP;

		public bool isSameGroup {
				get {
						return _isSameGroup;
				}
				set {
						_isSameGroup = value;
						if (value) {
								sprite_before.spriteName = "GUI_Slider_PlayerHp_B";
								sprite_back.spriteName = "GUI_Slider_PlayerHp_DB";
						} else {
								sprite_before.spriteName = "GUI_Slider_PlayerHp_R";
								sprite_back.spriteName = "GUI_Slider_PlayerHp_Y";
						}
				}
		}

		/// <summary>
		/// The slider fill is value over maxHitPoint with no clamping, e.g. 30 of 120 gives 0.25;
		/// set maxHitPoint first, since at 0 the float division yields Infinity or NaN.
		/// </summary>
		public int currentHP {
				get {
						return _currentHP;
				}
				set {
						_currentHP = value;
						slider_Blood.sliderValue = (float)value / (float)maxHitPoint;
				}
		}

		public void SetMaxHP (int _hp)
		{
				maxHitPoint = _hp;
				currentHP = _hp;
		}

		public void AddHP (int _hp)
		{
				currentHP += _hp;
		}

		public void SetCurretHPValue (int _hp)
		{
				currentHP = _hp;
		}

		public void SetIcon (string _name)
		{
        		sprite_icon.transform.localPosition = new Vector3(-3,0,0);
				sprite_icon.spriteName = _name;
				sprite_icon.MakePixelPerfect ();
		}

}
