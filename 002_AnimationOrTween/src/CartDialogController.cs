/*
 * Runs the quantity dialog for one product. Show fills it with the product, its unit price and
 * currency icon and slides it into view, and the slider turns its position into a count and a
 * total price. OK passes the product and count to CartController.Add, starts the item-cursor
 * animation toward the returned row and slides the dialog away; Cancel only slides it away. Both
 * also hide the click blocker that Show raised, and Update clears the cursor once the cursor
 * object leaves a set area.
 */
using UnityEngine;
using JsonFx.Json;
using System;

public class CartDialogController : MonoBehaviour {
    public GameObject Cursor;

    public GameObject Cartgo;
    
    int ID;
    Money Price;
    BuyType _BuyType;
    SelectType Type;
    float sum;
    CartController Cart;
    public GameObject OK;
    public GameObject Cancel;
    public GameObject Slider;
    UISlider uiSlider;
    public GameObject Ico;
    UILabel UiPrice;
    UILabel Count;
    UIFilledSprite UiIco;
    UIFilledSprite UImoneyIco;
    string IcoName = string.Empty;
    string Name = string.Empty;
    int no = 1;
    string FlagType = string.Empty;
    string TipsTxt = string.Empty;
    void Start()
    {
        AudioController.PlayMusic("S_Shop");
        // Looks the cursor up by name, replacing any value assigned in the inspector.
        Cursor = GameObject.Find("Cursor_DontDestroy");
        Cart = Cartgo.GetComponent<CartController>();
        Count = transform.FindChild("Count").GetComponent<UILabel>();
        UiPrice = transform.FindChild("Label").GetComponent<UILabel>();
        UImoneyIco = transform.FindChild("MoneyIco").GetComponent<UIFilledSprite>();
        UiIco = Ico.GetComponent<UIFilledSprite>();
        uiSlider = Slider.GetComponent<UISlider>();
        // The slider's end points map to 1 and 99; between them the value times 100 is rounded to
        // an integer, so 0.456 gives 46. The total is the chosen currency's unit price times that
        // count.
        uiSlider.onValueChange = delegate(float val)
        {
            if (uiSlider.sliderValue == 0)
            {
                no = 1;
            }
            else if (uiSlider.sliderValue == 1)
            {
                no = 99;
            }
            else
            {
                no = Convert.ToInt16(uiSlider.sliderValue * 100);
            }
            switch (_BuyType)
            {
                case BuyType.Gold:
                    sum = Price.Gold * no;
                    break;
                case BuyType.Diamand:
                    sum = Price.Diamond * no;
                    break;
                case BuyType.Shell:
                    sum = Price.Shell * no;
                    break;
            }
            Count.text = no.ToString();
            UiPrice.text = BaseAttributes.GetString(sum);
        };
        UIEventListener.Get(OK).onClick += delegate(GameObject go)
        {
            // Color.white is passed for every row added from here, so the background tint in
            // CartItem is white.
            Transform tra = Cart.Add(ID, Name, IcoName, Price, Type, no, _BuyType, FlagType, Color.white);
            isCursor = true;
            ItemCursor.Set(UiIco.atlas, UiIco.spriteName, Ico.transform, tra);
            iTween.MoveTo(gameObject, iTween.Hash("y", 500, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
            // Needed because Add does not recompute totals when it merges into an existing row.
            CartController.mInstance.RefreshMoney();
            CannotClick.mInstance.Hide(0.3f);
        };
        UIEventListener.Get(Cancel).onClick += delegate(GameObject go)
        {
            iTween.MoveTo(gameObject, iTween.Hash("y", 500, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
            CannotClick.mInstance.Hide(0.3f);
        };
    }
    /// <summary>
    /// Set by OK and cleared by Update once the cursor's local position drops below -10 on y or
    /// below -330 on x.
    /// </summary>
    bool isCursor = false;
    void Update()
    {
        if (isCursor)
        {
            if (Cursor.transform.localPosition.y < -10 || Cursor.transform.localPosition.x < -330)
            {
                ItemCursor.Clear();
                isCursor = false;
            }
        }
    }
    //显示该对话框
    public void Show(int id, string name, string ico, Money price, SelectType type, BuyType buytype, string flagtype)
    {
        CannotClick.mInstance.Show();
        uiSlider.sliderValue = 0;
        no = 1;
        ID = id;
        Name = name;
        Price = price;
        IcoName = ico;
        _BuyType = buytype;
        Type = type;
        FlagType = flagtype;
        Count.text = no.ToString();
        UiIco.spriteName = IcoName;
        UiIco.MakePixelPerfect();
        switch (_BuyType)
        {
            case BuyType.Diamand:
                UImoneyIco.spriteName = "GUI_Icon_Diamond";
                UiPrice.text = BaseAttributes.GetString(Price.Diamond);
                UImoneyIco.MakePixelPerfect();
                break;
            case BuyType.Shell:
                UImoneyIco.spriteName = "GUI_Icon_Shell";
                UiPrice.text = BaseAttributes.GetString(Price.Shell);
                UImoneyIco.MakePixelPerfect();
                break;
            case BuyType.Gold:
                UImoneyIco.spriteName = "GUI_Icon_Gold";
                UiPrice.text = BaseAttributes.GetString(Price.Gold);
                UImoneyIco.MakePixelPerfect();
                break;
        }

        iTween.MoveTo(gameObject, iTween.Hash("y", 0, "time", 0.3f, "easetype", "easeInOutBack", "islocal", true));
    }

}
