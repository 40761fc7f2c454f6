/*
 * A GamePanel that publishes itself as the static mIns on Awake and exposes the assigned panel as
 * Panel. It shows CannotClick whenever it is shown.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class PayTipClass : GamePanel {
	#region 控件
	public UIPanel panel;
	public UILabel shell;
	public UILabel diamond;
	public GameObject confirm;
	public GameObject cancel;
	public static PayTipClass mIns;
	#endregion

	void Awake(){
		mIns = this;
	}

	void Start () {

		UIEventListener.Get(confirm).onClick +=(  ( obj ) => {
		});
		
		UIEventListener.Get(cancel).onClick +=  ( ( obj ) => {
        });

		onShow += ( ( obj ) => {
			CannotClick.mInstance.Show();
		} );
	}
    public override UIPanel Panel
    {
        get { return panel; }
    }
	
}
