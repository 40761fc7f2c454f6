/*
 * Holds spawn points for nine maps and instantiates the chosen map's front and back prefabs. Start
 * copies either the nine PVE lists or the nine PVP lists into the private working lists, depending
 * on Manager.Player.IsFB, and every lookup afterwards reads those working lists. GetRandomList
 * draws distinct spot indices for a number of players as an ampersand-joined string, and
 * GetTransform turns a map number and spot index back into a Transform. Map numbers are 1-based
 * throughout.
 */
using UnityEngine;
using System.Collections.Generic;


public class MapController : MonoBehaviour {

	public static MapController mInstance;
	public List<GameObject> maps_Ahead = new List<GameObject>();
	public List<GameObject> maps_Back = new List<GameObject>();
	
	/// <summary>
	/// Working lists read by the lookups; until Start swaps in the PVE or PVP lists they are empty,
	/// so GetRandomList and GetTransform only find spots after Start.
	/// </summary>
	private List<Transform> transforms_map1 = new List<Transform>();
	private List<Transform> transforms_map2 = new List<Transform>();
	private List<Transform> transforms_map3 = new List<Transform>();
	private List<Transform> transforms_map4 = new List<Transform>();
	private List<Transform> transforms_map5 = new List<Transform>();
	private List<Transform> transforms_map6 = new List<Transform>();
	private List<Transform> transforms_map7 = new List<Transform>();
	private List<Transform> transforms_map8 = new List<Transform>();
	private List<Transform> transforms_map9 = new List<Transform>();
	
	public List<Transform> transforms_map1_PVP = new List<Transform>();
	public List<Transform> transforms_map2_PVP = new List<Transform>();
	public List<Transform> transforms_map3_PVP = new List<Transform>();
	public List<Transform> transforms_map4_PVP = new List<Transform>();
	public List<Transform> transforms_map5_PVP = new List<Transform>();
		public List<Transform> transforms_map6_PVP = new List<Transform>();
		public List<Transform> transforms_map7_PVP = new List<Transform>();
		public List<Transform> transforms_map8_PVP = new List<Transform>();
		public List<Transform> transforms_map9_PVP = new List<Transform>();
		
		public List<Transform> transforms_map1_PVE = new List<Transform>();
	public List<Transform> transforms_map2_PVE = new List<Transform>();
	public List<Transform> transforms_map3_PVE = new List<Transform>();
	public List<Transform> transforms_map4_PVE = new List<Transform>();
	public List<Transform> transforms_map5_PVE = new List<Transform>();
		public List<Transform> transforms_map6_PVE = new List<Transform>();
		public List<Transform> transforms_map7_PVE = new List<Transform>();
		public List<Transform> transforms_map8_PVE = new List<Transform>();
		public List<Transform> transforms_map9_PVE = new List<Transform>();
	
	void Awake(){
		mInstance = this;
	}
	/// <summary>
	/// The lists are assigned by reference, so later changes to the inspector lists are visible
	/// through the working lists.
	/// </summary>
	void Start () {
		if(Manager.Player.IsFB){
			transforms_map1 = transforms_map1_PVE;
				transforms_map2 = transforms_map2_PVE;
				transforms_map3 = transforms_map3_PVE;
				transforms_map4 = transforms_map4_PVE;
				transforms_map5 = transforms_map5_PVE;
			transforms_map6 = transforms_map6_PVE;
				transforms_map7 = transforms_map7_PVE;
				transforms_map8 = transforms_map8_PVE;
				transforms_map9 = transforms_map9_PVE;
		}else{
			transforms_map1 = transforms_map1_PVP;
				transforms_map2 = transforms_map2_PVP;
				transforms_map3 = transforms_map3_PVP;
				transforms_map4 = transforms_map4_PVP;
				transforms_map5 = transforms_map5_PVP;
			transforms_map6 = transforms_map6_PVP;
				transforms_map7 = transforms_map7_PVP;
				transforms_map8 = transforms_map8_PVP;
				transforms_map9 = transforms_map9_PVP;
		}
	}

	/// <summary>
	/// _num is 1-based: map 3 instantiates maps_Ahead[2] and maps_Back[2]; a number outside 1 to
	/// maps_Ahead.Count instantiates nothing. maps_Back needs at least as many entries as
	/// maps_Ahead.
	/// </summary>
	public void SetMap(int _num){
		_num--;
		for(int i=0;i<maps_Ahead.Count;i++){
			if(_num == i ){
				Instantiate(maps_Ahead[i]);					
				Instantiate(maps_Back[i]);
			}	
		}
	}

	/// <summary>
	/// A _mapnum outside 1 to 9 leaves count at 0.
	/// </summary>
	public string GetRandomList(int _mapnum , int _playercount){
		int count = 0;
		if(_mapnum==1){
			count = transforms_map1.Count;
		}else if(_mapnum==2){
			count = transforms_map2.Count;
		}else if(_mapnum==3){
			count = transforms_map3.Count;
		}else if(_mapnum==4){
			count =transforms_map4.Count;
		}else if(_mapnum==5){
			count = transforms_map5.Count;
		}else if(_mapnum==6){
			count = transforms_map6.Count;
		}else if(_mapnum==7){
			count = transforms_map7.Count;
		}else if(_mapnum==8){
			count = transforms_map8.Count;
		}else if(_mapnum==9){
			count = transforms_map9.Count;
		}
		// Indices are removed once drawn, so each player gets a different spot; with 5 spots and 3
		// players the result could be "3&0&4". A _playercount above the spot count empties the
		// list and makes list[randomIndex] throw.
		List<int> list = new List<int>();
		for(int i=0;i<count;i++){
			list.Add(i);
		}
		
		string listString = string.Empty;
		
		for(int i=0;i<_playercount;i++){
			int randomIndex = Random.Range (0,list.Count);
			int temp = list[randomIndex];
			list.RemoveAt(randomIndex);
			
			if(i==0){
				listString += temp;
			}else{
				listString = listString + "&" + temp;
			}
			
		}
		
		return listString;
	}
	
	/// <summary>
	/// The map number is shifted to 0-based before the chain; outside 1 to 9 the fresh empty list
	/// stays selected and the index throws, as does a _pos beyond the map's spots.
	/// </summary>
	public Transform GetTransform(int _mapnum , int _pos){
				_mapnum--;
				List<Transform> transforms = new List<Transform>();
		if(_mapnum==0){
				transforms = transforms_map1;
		}else if(_mapnum==1){
				transforms = transforms_map2;
		}else if(_mapnum==2){
				transforms = transforms_map3;
		}else if(_mapnum==3){
				transforms = transforms_map4;
		}else if(_mapnum==4){
				transforms = transforms_map5;
			}else if(_mapnum==5){
				transforms = transforms_map6;
			}else if(_mapnum==6){
				transforms = transforms_map7;
			}else if(_mapnum==7){
				transforms = transforms_map8;
			}else if(_mapnum==8){
				transforms = transforms_map9;
			}

		Transform a = transforms[_pos];
		return a;
	}
	
	/// <summary>
	/// Always reads spot index 3 of map 1, whichever map is in play.
	/// </summary>
	public Transform GetMidTransform(){
			Transform a = transforms_map1[3];
			return a;
	}
}
