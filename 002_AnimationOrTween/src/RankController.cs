/*
 * Drives the rank screen. Start wires click handlers on the interval tabs (week, month, total),
 * the rank-type tabs, the player entries and a toggle arrow. Tab handlers store the choice in
 * SingleCurrentButton's static fields and recolor labels and sprites. They then fetch the matching
 * array with FindCurrentJsonData and pass it to RankToTable.Rank to rebuild the grid. Player-entry
 * clicks record the chosen player's ID and nickname in the same static holder, then call
 * TipsController.Show to open the popup that reads them.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankController : MonoBehaviour
{

	public GameObject button1;
	public GameObject button2;
	public GameObject button3;
	public GameObject button4;
	public GameObject singleCB;
	public GameObject singleG;
	public GameObject singleD;
	public GameObject singleUL;
	public GameObject sociatyCB;
	public GameObject sociatyG;
	public GameObject sociatyD;
	public GameObject sociatyUL;
	public GameObject monthRank;
	public GameObject weekRank;
	public GameObject totalRank;
	public GameObject grid;
	public GameObject point;
	public GameObject singleQuest;
	
	public UILabel lb_TimeLabel;

	/// <summary>
	/// Highlight color for the selected rank-type label. Start fills it in; until then it is the
	/// default all-zero color.
	/// </summary>
	private Color color;
	/// <summary>
	/// Tracks which way the point object faces. True means it sits at 0 degrees, so the next click
	/// turns it to 180.
	/// </summary>
	private bool isSingleQuestShow = true;

	void Start ()
	{
		AudioController.PlayMusic ("S_Hall01");
		BackgroundController.ShowBackground ();
		// Builds opaque orange (1, 133/255, 0) for the selected rank-type label.
		color.a = 1;
		color.r = 1f;
		color.g = 0.52156862f;
		color.b = 0f;

		// The total tab's sprite starts highlighted.
		ChangeColor (totalRank);
		// Shows yesterday's date as year-month-day with no zero padding, so a single-digit month
		// prints as one digit.
		lb_TimeLabel.text = GameTimer.yesterday.Year + "-" + GameTimer.yesterday.Month + "-" + GameTimer.yesterday.Day;
		
		// Each tab needs a child named Label, or GetComponent is called on a null transform here.
		// The handlers below capture these references instead of searching on every click.
		UILabel lbl_singleCB = singleCB.transform.FindChild ("Label").GetComponent<UILabel> ();
		UILabel lbl_singleG = singleG.transform.FindChild ("Label").GetComponent<UILabel> ();
		UILabel lbl_singleD = singleD.transform.FindChild ("Label").GetComponent<UILabel> ();
		UILabel lbl_singleUL = singleUL.transform.FindChild ("Label").GetComponent<UILabel> ();
		UILabel lbl_sociatyCB = sociatyCB.transform.FindChild ("Label").GetComponent<UILabel> ();
		UILabel lbl_sociatyG = sociatyG.transform.FindChild ("Label").GetComponent<UILabel> ();
		UILabel lbl_sociatyD = sociatyD.transform.FindChild ("Label").GetComponent<UILabel> ();
		UILabel lbl_sociatyUL = sociatyUL.transform.FindChild ("Label").GetComponent<UILabel> ();
		UILabel lbl_monthRank = monthRank.transform.FindChild ("Label").GetComponent<UILabel> ();
		UILabel lbl_weekRank = weekRank.transform.FindChild ("Label").GetComponent<UILabel> ();
		UILabel lbl_totalRank = totalRank.transform.FindChild ("Label").GetComponent<UILabel> ();
		
		// Each click turns the point object between 0 and 180 degrees of local z rotation over 0.2
		// s.
		UIEventListener.Get (singleQuest).onClick = delegate(GameObject obj) {
			if (isSingleQuestShow) {
				iTween.RotateTo (point, iTween.Hash ("z", 180f, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
				isSingleQuestShow = false;
			} else {
				iTween.RotateTo (point, iTween.Hash ("z", 0f, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
				isSingleQuestShow = true;	
			}	
		};
		
		// The first three entries carry a FirstItemClass and the fourth a NormalItemClass. Each
		// click copies that entry's playerID and nickname text into SingleCurrentButton before
		// TipsController.Show places the popup at the mouse.
		UIEventListener.Get (button1).onClick = delegate(GameObject obj) {
			FirstItemClass first = button1.GetComponent<FirstItemClass> ();
			SingleCurrentButton.currentPlayerID = first.playerID;
			SingleCurrentButton.currentPlayerNickname = first.playerName.text;
			TipsController.Show ();
		};
		
		UIEventListener.Get (button2).onClick = delegate(GameObject obj) {
			FirstItemClass first = button2.GetComponent<FirstItemClass> ();
			SingleCurrentButton.currentPlayerID = first.playerID;
			SingleCurrentButton.currentPlayerNickname = first.playerName.text;
			TipsController.Show ();
		};
		
		UIEventListener.Get (button3).onClick = delegate(GameObject obj) {
			FirstItemClass first = button3.GetComponent<FirstItemClass> ();
			SingleCurrentButton.currentPlayerID = first.playerID;
			SingleCurrentButton.currentPlayerNickname = first.playerName.text;
			TipsController.Show ();
		};
		
		UIEventListener.Get (button4).onClick = delegate(GameObject obj) {
			NormalItemClass normal = button4.GetComponent<NormalItemClass> ();
			SingleCurrentButton.currentPlayerID = normal.playerID;
			SingleCurrentButton.currentPlayerNickname = normal.playerName.text;
			TipsController.Show ();
		};
		// Interval tabs set currentInterval to W, T or M. Each makes its own label white and the
		// other two gray, highlights its sprite, and redraws the grid for the current rank type.
		UIEventListener.Get (weekRank).onClick = delegate(GameObject obj) {	
			SingleCurrentButton.currentInterval = "W";	
			lbl_totalRank.color = Color.gray;
			lbl_weekRank.color = Color.white;
			lbl_monthRank.color = Color.gray;
			ChangeColor (weekRank);
			// FindCurrentJsonData ignores the interval for CB and UL, so with those types every
			// interval tab redraws the same total data.
			Dictionary<string,object>[] dictionary = FindCurrentJsonData (SingleCurrentButton.currentRankType, SingleCurrentButton.currentInterval);
			RankToTable.Rank (dictionary, grid, button4);
		};
		
		UIEventListener.Get (totalRank).onClick = delegate(GameObject obj) {	
			SingleCurrentButton.currentInterval = "T";
			lbl_totalRank.color = Color.white;	
			lbl_weekRank.color = Color.gray;
			lbl_monthRank.color = Color.gray;
			ChangeColor (totalRank);
			Dictionary<string,object>[] dictionary = FindCurrentJsonData (SingleCurrentButton.currentRankType, SingleCurrentButton.currentInterval);
			RankToTable.Rank (dictionary, grid, button4);
		};
		
		UIEventListener.Get (monthRank).onClick = delegate(GameObject obj) {		
			SingleCurrentButton.currentInterval = "M";
			lbl_totalRank.color = Color.gray;
			lbl_weekRank.color = Color.gray;
			lbl_monthRank.color = Color.white;
			ChangeColor (monthRank);
			Dictionary<string,object>[] dictionary = FindCurrentJsonData (SingleCurrentButton.currentRankType, SingleCurrentButton.currentInterval);
			RankToTable.Rank (dictionary, grid, button4);
		};

		// Rank-type tabs store the type code and icon sprite name, color their own label orange
		// and the other seven gray, then redraw with the current interval.
		UIEventListener.Get (singleCB).onClick = delegate(GameObject obj) {
			SingleCurrentButton.currentRankType = "CB";
			SingleCurrentButton.currentIcon = "GUI_Font_CombatCapacity";
			lbl_singleCB.color = color;
			lbl_singleG.color = Color.gray;
			lbl_singleD.color = Color.gray;
			lbl_singleUL.color = Color.gray;
			lbl_sociatyCB.color = Color.gray;
			lbl_sociatyG.color = Color.gray;
			lbl_sociatyD.color = Color.gray;
			lbl_sociatyUL.color = Color.gray;
			Dictionary<string,object>[] dictionary = FindCurrentJsonData (SingleCurrentButton.currentRankType, SingleCurrentButton.currentInterval);
			RankToTable.Rank (dictionary, grid, button4);
		};
		
		UIEventListener.Get (singleG).onClick = delegate(GameObject obj) {
			SingleCurrentButton.currentRankType = "G";
			SingleCurrentButton.currentIcon = "GUI_Icon_Gold";
			lbl_singleCB.color = Color.gray;
			lbl_singleG.color = color;
			lbl_singleD.color = Color.gray;
			lbl_singleUL.color = Color.gray;
			lbl_sociatyCB.color = Color.gray;
			lbl_sociatyG.color = Color.gray;
			lbl_sociatyD.color = Color.gray;
			lbl_sociatyUL.color = Color.gray;
			Dictionary<string,object>[] dictionary = FindCurrentJsonData (SingleCurrentButton.currentRankType, SingleCurrentButton.currentInterval);
			RankToTable.Rank (dictionary, grid, button4);
		};
		
		UIEventListener.Get (singleD).onClick = delegate(GameObject obj) {
			SingleCurrentButton.currentRankType = "D";
			SingleCurrentButton.currentIcon = "GUI_Icon_Diamond";
			lbl_singleCB.color = Color.gray;
			lbl_singleG.color = Color.gray;
			lbl_singleD.color = color;
			lbl_singleUL.color = Color.gray;
			lbl_sociatyCB.color = Color.gray;
			lbl_sociatyG.color = Color.gray;
			lbl_sociatyD.color = Color.gray;
			lbl_sociatyUL.color = Color.gray;
			Dictionary<string,object>[] dictionary = FindCurrentJsonData (SingleCurrentButton.currentRankType, SingleCurrentButton.currentInterval);
			RankToTable.Rank (dictionary, grid, button4);
		};	
		
		UIEventListener.Get (singleUL).onClick = delegate(GameObject obj) {
			SingleCurrentButton.currentRankType = "UL";
			SingleCurrentButton.currentIcon = "GUI_Icon_LVThumbnail";
			lbl_singleCB.color = Color.gray;
			lbl_singleG.color = Color.gray;
			lbl_singleD.color = Color.gray;
			lbl_singleUL.color = color;
			lbl_sociatyCB.color = Color.gray;
			lbl_sociatyG.color = Color.gray;
			lbl_sociatyD.color = Color.gray;
			lbl_sociatyUL.color = Color.gray;
			Dictionary<string,object>[] dictionary = FindCurrentJsonData (SingleCurrentButton.currentRankType, SingleCurrentButton.currentInterval);
			RankToTable.Rank (dictionary, grid, button4);
		};		
		
	}
	
	/// <summary>
	/// Resets all three interval sprites to dark gray (78, 78, 78), then sets the given one to
	/// white. The order matters because go is one of those three.
	/// </summary>
	void ChangeColor (GameObject go)
	{
		weekRank.GetComponentInChildren<UISlicedSprite> ().color = new Color32 (78, 78, 78, 255);
		monthRank.GetComponentInChildren<UISlicedSprite> ().color = new Color32 (78, 78, 78, 255);
		totalRank.GetComponentInChildren<UISlicedSprite> ().color = new Color32 (78, 78, 78, 255);
		go.GetComponentInChildren<UISlicedSprite> ().color = new Color32 (255, 255, 255, 255);	
	}
	
	
	/// <summary>
	/// Maps a rank type and interval to one of GetInfosFromWebServer's static arrays. CB and UL
	/// always return their total arrays. G and D pick T or M by exact match and fall back to the
	/// week array for any other interval, so ("G", "W") gives W_G and ("D", null) gives W_D. An
	/// unknown type returns null.
	/// </summary>
	public static Dictionary<string,object>[] FindCurrentJsonData (string rankType, string interval)
	{
		switch (rankType) {
		case "CB":
			return GetInfosFromWebServer.T_CB;
		case "UL":
			return GetInfosFromWebServer.T_UL;		
		case "G":
			if (interval == "T")
				return GetInfosFromWebServer.T_G;
			else if (interval == "M")
				return GetInfosFromWebServer.M_G;
			else
				return GetInfosFromWebServer.W_G;
		case "D":
			if (interval == "T")
				return GetInfosFromWebServer.T_D;
			else if (interval == "M")
				return GetInfosFromWebServer.M_D;
			else
				return GetInfosFromWebServer.W_D;
		default:
			return null;
		}
	}
}
