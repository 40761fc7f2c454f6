/*
 * Collects a data code, a serial and a telco choice for the CMN payment and hands them to
 * PayPanelController. Each time the panel is shown, the fields are reset and the pay panel slides
 * away. Pay checks the three inputs and then asks PayPanelController to post them. That method
 * reads the values back through GetCMNPayInfo.
 */
using UnityEngine;

public class CMNPayInfoPanel : GamePanel {

    public UIPanel panel;
    public UIInput input_DataCode;
    public UIInput input_DataSerial;
    public UIPopupList pop_Telco;

    public UIButtonSound btn_Pay;
    public UIButtonSound btn_Cancel;

    public static CMNPayInfoPanel mInstance;

	void Awake ()
	{
	    mInstance = this;
	}

	// Use this for initialization
	void Start () {

        onShow += (obj) =>
            {
                Init();
                // Passing false leaves the blocking collider up while this panel is open.
                PayPanelController.mInstance.Hide(0.3f, false);
            };

        UIEventListener.Get(btn_Pay.gameObject).onClick += (obj) =>
            {
                bool b1 = string.IsNullOrEmpty(input_DataCode.text);
                bool b2 = string.IsNullOrEmpty(input_DataSerial.text);
                bool b3 = pop_Telco.selection == "Select";

                // The server is called only when all three inputs are filled. Otherwise only the
                // first missing one is reported, checked in the order code, serial, telco.
                if (!b1 && !b2 && !b3)
                {
                    PayPanelController.mInstance.CallCMNServer();
                    // Hide runs after CallCMNServer, which has already copied the fields into the
                    // form.
                    Hide(new Vector3(0, 1000, -400));
                }
                else if(b1)
                {
                    TextTip.mInstance.Show("DataCode cannot be empty!");
                }
                else if (b2)
                {
                    TextTip.mInstance.Show("DataSerial cannot be empty");
                }
                else if (b3)
                {
                    TextTip.mInstance.Show("Please select Telco");
                }
            };

        UIEventListener.Get(btn_Cancel.gameObject).onClick += (obj) =>
        {
            Hide(new Vector3(0, 1000, -400));
            CannotClick.mInstance.Hide(0.3f);
        };
	}

    public SCMNPayInfo GetCMNPayInfo()
    {
        return new SCMNPayInfo()
        {
            DataCode = input_DataCode.text,
            DataSerial = input_DataSerial.text,
            Telco = pop_Telco.selection,
        };
    }

    public override UIPanel Panel
    {
        get { return panel; }
    }

    private void Init()
    {
        input_DataCode.text = string.Empty;
        input_DataSerial.text = string.Empty;
        // "Select" is the same value that the Pay handler treats as no telco chosen.
        pop_Telco.selection = "Select";
    }
}
