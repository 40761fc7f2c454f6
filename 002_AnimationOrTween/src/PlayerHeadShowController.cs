/*
 * Spawns nameplates from a prefab under this object and fills them; mInstance is set in Start, so
 * it stays null until this object's Start has run.
 */
using UnityEngine;

public class PlayerHeadShowController : MonoBehaviour
{
		public static PlayerHeadShowController mInstance;
		public PlayerHeadShow playerHeadShowPrefebs;
		

		void Start ()
		{
				mInstance = this;
		}

		/// <summary>
		/// Optional badges default to null, which SetVip, SetFood and SetExp treat as hidden; a
		/// negative level shows an empty level label, and both labels share the color from
		/// GetPlayerInfos.GetLabelColor.
		/// </summary>
		public PlayerHeadShow InitialPlayerShow (string _name, int _hp, int _level, Transform _target, bool _isSameGroup,string _vip = null,string _food = null,string _exp = null,object[] info = null)
		{
		
				Color32 _c = GetPlayerInfos.GetLabelColor (_level);
				
				PlayerHeadShow playerHeadShow = Instantiate (playerHeadShowPrefebs) as PlayerHeadShow;
				
				playerHeadShow.transform.parent = transform;
				
				playerHeadShow.transform.localScale = new Vector3 (1f, 1f, 1f);
				
				
				playerHeadShow.SetTarget (_target);
				
				playerHeadShow.SetMaxHP (_hp);
				
				playerHeadShow.isSameGroup = _isSameGroup;
				
				if (_level < 0) {
						playerHeadShow.SetLabelLevel (string.Empty,_c);	
				} else {
						playerHeadShow.SetLabelLevel (_level + string.Empty,_c);
				}	
				
				playerHeadShow.SetVip(_vip);
				
				playerHeadShow.SetFood(_food);
				
				playerHeadShow.SetExp(_exp);
				
				// The badge group is moved under the controller so FixedUpdate can place it apart
				// from the plate.
				playerHeadShow.VIPFoodExp.transform.parent  = playerHeadShow.transform.parent;
				
			playerHeadShow.SetLabelName (_name ,_c);
			if (info != null) {
				playerHeadShow.SetSociaty (info);
			}
				return playerHeadShow;
		}
}
