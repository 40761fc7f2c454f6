/*
 * Creates head icons from a prefab and places them in the left or right grid by group, then fills
 * HP, icon and group colors.
 */
using UnityEngine;

public class PlayerHeadIconShowController : MonoBehaviour
{
		public static PlayerHeadIconShowController mInstance;
		public PlayerHeadIconShow playerHeadIconShowPrebs;
		public UIGrid uigrid_left;
		public UIGrid uigrid_right;
			public GameObject VSgo;

		void Awake ()
		{
				mInstance = this;
		}
	
		void Start ()
		{
		// In the IsFB or tutorial case the VS object is hidden and the left grid's local x is
		// zeroed by subtracting its own x.
		if(Manager.Player.IsFB||PlayerInfo.isTutorials){
			VSgo.active = false;
			uigrid_left.gameObject.transform.localPosition -=new Vector3(uigrid_left.gameObject.transform.localPosition.x,0f,0f);
		}
		}

		public PlayerHeadIconShow IniInitialPlayerIconShow (int _group, string _iconname, int _hp ,bool _isSameGroup)
		{
				PlayerHeadIconShow headIconShow = Instantiate (playerHeadIconShowPrebs) as PlayerHeadIconShow;
				if (_group == 0) {
						headIconShow.transform.parent = uigrid_left.transform;
						uigrid_left.Reposition ();
				} else {
						headIconShow.transform.parent = uigrid_right.transform;		
						uigrid_right.Reposition ();
				}
				
		        
				// Setting the parent keeps world scale, so local scale is reset to 1 after
				// reparenting.
				headIconShow.transform.localScale = new Vector3 (1f, 1f, 1f);
                headIconShow.SetMaxHP(_hp);
				headIconShow.SetIcon (_iconname);
				headIconShow.isSameGroup = _isSameGroup;

				return headIconShow;
		}

}
