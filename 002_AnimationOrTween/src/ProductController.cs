/*
 * Drives one shop item slot. Start finds the child widgets and wires the icon click to show tips.
 * It also wires the buy button to either add equipment or weapons to the cart with an item cursor,
 * or open the cart dialog for other items. Then Refresh fills the icon, price, name, background
 * tint and currency icon from the public fields. Callers change those fields and call Refresh to
 * redraw the slot.
 */
using UnityEngine;

public class ProductController : MonoBehaviour {

    public StorageItem _StorageItem;

	public GameObject Cursor;
    /// <summary>
    /// 当前商品ID
    /// </summary>
    public int ID;

    public string IcoName = string.Empty;

    public string Name=string.Empty;

    public Money price;

    public BuyType BuyType;

    public SelectType SelectType;
	
	public GameObject CartDialoggo;

	private CartDialogController CartDialog;
	
    private UIFilledSprite UIico;

    private UILabel UIprice;

    private UILabel UIname;

    private GameObject Icogo;

    private UISlicedSprite IcoBackUISlicedSprite;

	public GameObject Button;
	
	public GameObject Cartgo;
	
	private CartController Cart;

    public string TipsTxt=string.Empty;

    public string FlagType = string.Empty;

    public Color color = Color.white;

	private Vector3 CursorV3;
	
	public UISlicedSprite UImoneyIco;
	
	private bool isCursor;
	
	void Start()
	{
		// Overrides the inspector value with the scene object of this name. Update reads it while
		// isCursor is set, so it must exist before a cart add.
		Cursor = GameObject.Find("Cursor_DontDestroy");
		CursorV3 = new Vector3(0, 0, 0);
        Cart = Cartgo.GetComponent<CartController>();

        CartDialog = CartDialoggo.GetComponent<CartDialogController>();

        Icogo = transform.FindChild("Ico").gameObject;

        IcoBackUISlicedSprite = Icogo.transform.FindChild("IcoBack").GetComponent<UISlicedSprite>();

        UIEventListener.Get(Icogo).onClick = (GameObject go) =>
        {
            Tips.Show(_StorageItem);
        };

        UIico = Icogo.transform.FindChild("Ico").gameObject.GetComponent<UIFilledSprite>();

        UIprice = transform.FindChild("Label").gameObject.GetComponent<UILabel>();

        UIname = transform.FindChild("Name").gameObject.GetComponent<UILabel>();
		
		UImoneyIco = transform.FindChild("MoneyIco").gameObject.GetComponent<UISlicedSprite>();

        UIEventListener.Get(Button).onClick = (GameObject go) =>
        {
            if (FlagType == "Equipment"||FlagType=="Weapon") {
                // Adds with quantity 1. The returned transform is the target handed to
                // ItemCursor.Set, and isCursor makes Update watch for the clear condition.
                Transform Icotrans = Cart.Add(ID, Name, IcoName, price,this.SelectType,1,this.BuyType,FlagType,this.color);

                isCursor = true;

                ItemCursor.Set(UIico.atlas, UIico.spriteName, UIico.transform,Icotrans);
            }
            else
            {
                CartDialog.Show(ID, Name, IcoName, price, this.SelectType, this.BuyType,FlagType);
            }
        };

        // Runs last because it writes to the widgets found above.
        Refresh();
	}
	
	void Update()
	{
		// While the icon has no atlas, IcoName is reapplied every frame.
		if(UIico.atlas==null)
		{
			UIico.spriteName	=IcoName;
		}
		
		if(isCursor)
		{
			// The cursor clears once its local position goes below y -10 or left of x -330. For
			// example, (-340, 0) clears it but (0, 5) does not.
			if(Cursor.transform.localPosition.y<-10||Cursor.transform.localPosition.x<-330)
			{
				ItemCursor.Clear();
				isCursor=false;
			}
		}
	}

    public void Refresh()
    {
        UIico.spriteName = IcoName;
        UIico.MakePixelPerfect();
        // Shows the price field that matches BuyType. Any other BuyType leaves the label text
        // unchanged.
        switch (this.BuyType)
        {
            case global::BuyType.Gold:
                UIprice.text = BaseAttributes.GetString(price.Gold);
                break;
            case global::BuyType.Diamand:
                UIprice.text = BaseAttributes.GetString(price.Diamond);
                break;
            case global::BuyType.Shell:
                UIprice.text = BaseAttributes.GetString(price.Shell);
                break;
        }

        UIname.text = Name;
        // Only equipment and weapons show the tinted icon background. For other items the
        // background is disabled, and its color is left as it was.
        if (FlagType == "Weapon" || FlagType == "Equipment")
        {
            IcoBackUISlicedSprite.enabled = true;
            IcoBackUISlicedSprite.color = color;
        }
        else
        {
            IcoBackUISlicedSprite.enabled = false;
        }

        switch (this.BuyType)
        {
            case global::BuyType.Diamand:
                UImoneyIco.spriteName = "GUI_Icon_Diamond";
                // The sprite size is set through localScale, with a fixed size for each currency
                // icon.
                UImoneyIco.gameObject.transform.localScale=new Vector3(10,18,1);
                break;
            case global::BuyType.Shell:
                UImoneyIco.spriteName = "GUI_Icon_Shell";
                UImoneyIco.gameObject.transform.localScale = new Vector3(15, 17, 1);
                break;
            case global::BuyType.Gold:
                UImoneyIco.spriteName = "GUI_Icon_Gold";
                UImoneyIco.gameObject.transform.localScale = new Vector3(14, 15, 1);
                break;
        }
    }
}
