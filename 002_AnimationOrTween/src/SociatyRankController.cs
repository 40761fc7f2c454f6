/*
 * Ranking panel that lists the sociaties and opens the other sociaty screens. Start shows the
 * panel, disables My Sociaty, and requests the list. The callback rebuilds the grid from the
 * unpacked JSON; for the player's own entry, it also fills mySociaty and starts its member load.
 * My Sociaty is re-enabled only through CheckMySociaty, which runs on every show and after the
 * list loads, provided the member list has already loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SociatyRankController : GamePanel
{
    public UIPanel panel;
	public UIButtonSound btn_MySociaty;
	public UIButtonSound btn_CreateSociaty;
    public UIButtonSound btn_Help;

	public GameObject prefab_RankItem;
	public UIGrid uigrid;

	/// <summary>
	/// Set true at the end of a successful list callback; it stays false when the reply is -1.
	/// </summary>
	public bool sociatyListLoaded;

	// Use this for initialization
	void Start () {
		BackgroundController.ShowBackground( );

        onShow += isShow => {
            CheckMySociaty();
        };
		// The handler is added before Show, so this first show already runs CheckMySociaty. The
		// Disable that follows then overrides it until the loads finish.
		Show( new Vector3( ) );

		GameButton.Disable (btn_MySociaty);

		GetRankList( );

		UIEventListener.Get( btn_MySociaty.gameObject ).onClick += delegate(GameObject obj) {
			Hide( new Vector3( 1000, 0, 0 ) );
			SociatyScene.mIns.mySociaty.Show( Vector3.zero );
		};

		UIEventListener.Get( btn_CreateSociaty.gameObject ).onClick += delegate(GameObject obj) {
			// Creating a sociaty requires user level 20 or higher; at 19, only a tip appears.
			if( BaseAttributes.UserLevel >= 20 ) {
			    SociatyScene.mIns.sociatyCreate.Show( Vector3.zero );
			} else {
				TextTip.mInstance.Show( "等级不够！" );
			}
		};

        UIEventListener.Get(btn_Help.gameObject).onClick += delegate(GameObject obj) {
            SociatyScene.mIns.help.Show(Vector3.zero);
        };
	}

	public void CheckMySociaty( )
	{
		if (Manager.Player.SociatyId == 0)
		{
			GameButton.Disable (btn_MySociaty);
		}
		else {
			GameButton.Enable (btn_MySociaty);
		}
	}

	public void GetRankList( )
	{
		WaitRota.mInstance.Show( );
		// This request uses a fresh WebServer pointed at the shared DB URL rather than
		// Manager.WebServer itself.
		WebServer ws = new WebServer( );
		ws.GSAddressDBUrl = Manager.WebServer.GSAddressDBUrl;
		ws.LoadDBCode ("Sociaty", "SociatyList", null, val => {
			
			// A reply of -1 counts as failure: the spinner is hidden and the grid is left
			// untouched.
			if (val == "-1") {
                WaitRota.mInstance.Hide();
                return;
			}
			
			string jsonData = null;
            print(val);
			// The packed reply is unpacked to plain JSON and parsed into maps keyed by short
			// codes. A missing key or non-numeric value throws inside the loop.
			jsonData = JSONH.unpack (val, false);
			Dictionary<string,object>[] arr = AnalysisJson.GetArrayData (jsonData);
			GameUIGrid.DestoryAllItems (uigrid);
			foreach (Dictionary<string,object> item in arr) {
				SSociatyInfo sociaty = new SSociatyInfo();
                sociaty.ChairmainID = int.Parse(item["CI"].ToString());
                sociaty.ChairmanNickname = item["CNN"].ToString();
                sociaty.Prestige = int.Parse(item["P"].ToString());
                sociaty.RankNum = int.Parse(item["RN"].ToString());
                sociaty.SociatyID = int.Parse(item["ID"].ToString());
                sociaty.SociatyLevel = int.Parse(item["SL"].ToString());
                sociaty.SociatyName = item["SN"].ToString();
                sociaty.MemberCount = int.Parse(item["MC"].ToString());
				
				AddRankItem(sociaty);
				// For the player's own row, the message comes from the player object rather than
				// the reply, and then the member list is requested.
				if (sociaty.SociatyID == Manager.Player.SociatyId) {
					SociatyController.AddSociatyPlus( item );
					Manager.Player.Prestige = sociaty.Prestige;
					sociaty.SociatyMessage = Manager.Player.SociatyMessage;
                    SociatyScene.mIns.mySociaty.SetSociatyInfo(sociaty);

                    print( "Sociaty Rank" );
                    SociatyScene.mIns.mySociaty.GetMembers(null);
				}
			}
			
			// When the player belongs to a sociaty, the spinner stays up past this point.
			if (Manager.Player.SociatyId == 0) {
				WaitRota.mInstance.Hide( );
			}
			
			sociatyListLoaded = true;
			// If the members have not loaded yet, the button stays disabled from Start.
			if (SociatyScene.mIns.mySociaty.memberListLoaded) {
				CheckMySociaty( );
			}
			uigrid.repositionNow = true;
		});
	}
	
	/// <summary>
	/// The click handler captures this call's own struct copy, so later rows never change what
	/// earlier rows show. MemberCount and SociatyMessage are not passed to the row.
	/// </summary>
	private void AddRankItem(SSociatyInfo item) {
		GameObject go = Instantiate (prefab_RankItem) as GameObject;
		go.transform.parent = uigrid.transform;
		go.transform.localPosition = new Vector3 (0, 0, -3);
		go.transform.localScale = new Vector3 (1, 1, 1);
		
		SociatyRankItem helper = go.GetComponent<SociatyRankItem>();
        helper.SociatyID = item.SociatyID;
        helper.ChairmainID = item.ChairmainID;
		helper.Chairman = item.ChairmanNickname;
        helper.Prestige = item.Prestige;
        helper.RankNo = item.RankNum;
		helper.SociatyLevel = item.SociatyLevel;
        helper.SociatyName = item.SociatyName;
		
		uigrid.Reposition ();
		
		UIEventListener.Get( go ).onClick += delegate(GameObject obj) {
            SociatyScene.mIns.sociatyDetail.SetSociatyInfo(item);
			SociatyScene.mIns.cannotClick.Show();
			SociatyScene.mIns.sociatyDetail.Show( new Vector3(0, 0, -10));
		};
	}

	public override UIPanel Panel {
		get {
			return panel;
		}
	}
}
