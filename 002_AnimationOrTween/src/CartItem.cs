/*
 * One row of the cart. It holds the product's id, prices, count, buy type and flag type set by
 * CartController, and draws its icon and count. Start caches the child widgets, shows TipsTxt when
 * the icon is clicked and wires the delete button to remove the row from the cart and destroy it;
 * Refresh redraws the row after changes.
 */
using UnityEngine;

public class CartItem : MonoBehaviour
{
    public int ID;//唯一id
    public float goldPrice;
    public float diamondPrice;
    public float shellPrice;
    public float finalPrice;
    public BuyType _BuyType;
    public int No;//数量
    public GameObject button;
    public SelectType type;
    public GameObject Cartgo;     //购物车控制器
    CartController Cart;
    public string IcoName = string.Empty;
    public string Name = string.Empty;
    public string FlagType = string.Empty;
    public string TipsTxt = string.Empty;
    public Color color = Color.white;   // 背景颜色
    UIGrid Grid;
    UISlicedSprite IcoBackUISlicedSprite;
    GameObject Icogo;
    UIFilledSprite UIico;
    UILabel UIprice;

    /// <summary>
    /// Any buy type other than Gold or Diamand reads as "Shell"; this string goes into the purchase
    /// report.
    /// </summary>
    public string BuyTypeString
    {
        get
        {
            if (_BuyType == BuyType.Gold)
            {
                return "Gold";
            }
            else if (_BuyType == BuyType.Diamand)
            {
                return "Diamand";
            }
            else
            {
                return "Shell";
            }
        }
    }

    void Start()
    {
        Icogo = transform.FindChild("Ico").gameObject;
        Cart = Cartgo.GetComponent<CartController>();
        Grid = this.gameObject.transform.parent.GetComponent<UIGrid>();
        IcoBackUISlicedSprite = Icogo.transform.FindChild("IcoBack").GetComponent<UISlicedSprite>();
        UIEventListener.Get(Icogo).onClick = delegate(GameObject go)
        {
            Tips.ShowText(TipsTxt);
        };
        UIEventListener.Get(button).onClick = delegate(GameObject go)
        {
            // The cart is told first so its totals drop, then the row is destroyed and the grid
            // closes the gap.
            Cart.Delect(this);
            Destroy(gameObject);        //删除该gameObject
            Grid.repositionNow = true;
        };
        UIico = Icogo.transform.FindChild("Ico").gameObject.GetComponent<UIFilledSprite>();
        UIprice = transform.FindChild("Label").gameObject.GetComponent<UILabel>();
        Refresh();
    }
    public void Refresh()
    {
        UIico.spriteName = IcoName;
        UIico.MakePixelPerfect();
        // The count shows as "*" followed by No, for example "*3"; only weapons and equipment show
        // the tinted icon background.
        UIprice.text = "*" + No;
        if (FlagType == "Weapon" || FlagType == "Equipment")
        {
            IcoBackUISlicedSprite.enabled = true;
            IcoBackUISlicedSprite.color = color;
        }
        else
        {
            IcoBackUISlicedSprite.enabled = false;
        }
    }

}
