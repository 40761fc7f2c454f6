/*
 * Detail popup for one sociaty picked in the rank list. SetSociatyInfo stores the entry and fills
 * the labels, and the Apply button sends an ApplyFor request using the stored ID, so
 * SetSociatyInfo must run before Apply is pressed. Start wires both buttons, and a successful
 * application closes the popup the same way Cancel does.
 */
using UnityEngine;

public class SociatyDetailController : GameComponent {

	public UILabel sociatyName;
	public UILabel chairmanNickname;
	public UILabel prestige;
	public UILabel sociatyLevel;
	public UILabel memberCount;

	public UIButtonSound btn_ApplyFor;
	public UIButtonSound btn_Cancel;

    /// <summary>
    /// Copy of the last entry given to SetSociatyInfo; its SociatyID stays 0 until one is set.
    /// </summary>
    private SSociatyInfo currentSociaty;
	// Use this for initialization
	void Start () {
		UIEventListener.Get(btn_ApplyFor.gameObject).onClick += delegate(GameObject obj) {
            System.Collections.Hashtable applyforParams = new System.Collections.Hashtable();
            applyforParams.Add("PI", Manager.Player.ID);
            applyforParams.Add("SI", currentSociaty.SociatyID);
            applyforParams.Add("A", 249);
            Manager.WebServer.LoadDBCode("Sociaty", "ApplyFor", applyforParams, result => {
                // The reply must be an integer status code, or int.Parse throws inside the
                // callback.
                WebServerStatusCode webResult = WebHelper.ShowResult((WebServerStatusCode)(int.Parse(result)));
                if (webResult == WebServerStatusCode.Success)
                {
                    this.CancelClick();
                }
            });
        };

		UIEventListener.Get(btn_Cancel.gameObject).onClick += delegate(GameObject obj) {
            CancelClick();
        };
	}

	void CancelClick()
	{
        // Closing moves the panel away and releases the shared click blocker after 0.3 seconds.
        Hide( new Vector3( 0, 1000, 0 ) );
        SociatyScene.mIns.cannotClick.Hide(0.3f);
	}

    public void SetSociatyInfo(SSociatyInfo info) {
        currentSociaty = info;
        sociatyName.text = info.SociatyName;
        chairmanNickname.text = info.ChairmanNickname;
        prestige.text = info.Prestige.ToString();
        sociatyLevel.text = info.SociatyLevel.ToString();
        memberCount.text = info.MemberCount.ToString();

		// The player cannot apply to the sociaty they are already in, because the button is
		// disabled when the IDs match.
		if( info.SociatyID == Manager.Player.SociatyId ) {
			GameButton.Disable (btn_ApplyFor);
		} else {
			GameButton.Enable (btn_ApplyFor);
		}
	}
}
