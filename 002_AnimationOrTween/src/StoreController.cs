/*
 * Runs the store screen. Awake registers this object as Manager.StoreManager and caches the
 * product list and money labels, so the Manager.StoreManager.LoadDB call in Start reaches this
 * LoadDB. LoadDB fills five product categories one after another. RefreshMoney copies the current
 * gold, diamond and shell strings from BaseAttributes. isShow hides four grids the first time it
 * is set to true.
 */
using UnityEngine;
using DB.Model;

public class StoreController : MonoBehaviour, IStoreManager
{
    public GameObject PropGrid;
    public GameObject EquipGrid;
    public GameObject WeaponGrid;
    public GameObject ConvertGrid;
    public GameObject RecommendGrid;
    public static StoreController mInstance;

    public GameObject Cartgo;           //黄金、钻石、贝壳的商城开关
    public GameObject Productgo;        //道具列表
    ProductsController products;

    public GameObject Money1GO;         //金币的显示
    public GameObject Money2GO;         //钻石的显示
    public GameObject Money3GO;         //贝壳弃用  积分
    UILabel UIMoney1;
    UILabel UIMoney2;
    UILabel UIMoney3;

	// Use this for initialization
	void Start () {
        Manager.TaskManager.Trigger((int)HostType.VisistPage, null, (int)VisitPageEnum.StorePage);

        //商城数据
        Manager.StoreManager.LoadDB();
        //货币
        RefreshMoney();

        BackgroundController.ShowBackground();
	}

    void Awake()
    {
        Manager.StoreManager = this;
        products = Productgo.GetComponent<ProductsController>();
        UIMoney1 = Money1GO.GetComponent<UILabel>();
        UIMoney2 = Money2GO.GetComponent<UILabel>();
        UIMoney3 = Money3GO.GetComponent<UILabel>();
    }

    public void RefreshMoney()
    {
        UIMoney1.text = BaseAttributes.GoldString;
        UIMoney2.text = BaseAttributes.DiamondString;
		UIMoney3.text = BaseAttributes.ShellString;
    }

    /// <summary>
    /// _isShowtemp latches after the first true and is never cleared here.
    /// </summary>
    private bool _isShow;
    private bool _isShowtemp;
    public bool isShow
    {
        get
        {
            return _isShow;
        }
        set
        {
            // A repeated true returns before _isShow is assigned, while false is always stored.
            // RecommendGrid is not among the grids scaled to zero.
            if (value)
            {
                //防止重复提示
                if (_isShowtemp)
                    return;
                _isShowtemp = true;

                //隐藏创建框框
                PropGrid.transform.localScale = new Vector3(0, 0, 0);
                EquipGrid.transform.localScale = new Vector3(0, 0, 0);
                ConvertGrid.transform.localScale = new Vector3(0, 0, 0);
                WeaponGrid.transform.localScale = new Vector3(0, 0, 0);

            }
            _isShow = value;
        }
    }

    /// <summary>
    /// Each category loads only after the previous one's callback, in the order recommend, convert,
    /// prop, equip, weapon, all with the same unfiltered SGoodType. The callbacks' bool results are
    /// ignored. The method returns true at once, before any load finishes.
    /// </summary>
    public bool LoadDB()
    {
        SGoodType all = new SGoodType();
        all.EquipType = EquipmentType.All;
        all.WeaponType = WeaponType.All;
        products.Show(SelectType.Rommend, all, delegate(bool Rommendval)
        {
            products.Show(SelectType.Convert, all, delegate(bool Convertval)
            {
                products.Show(SelectType.Prop, all, delegate(bool Propval)
                {
                    products.Show(SelectType.Equip, all, delegate(bool Equipval)
                    {
                        products.Show(SelectType.Weapon, all, delegate(bool Weaponval)
                        {
                            CartMenusController.mIns.varietyScrollBar.scrollValue = 0;
                        });
                    });
                });
            });
        });
        return true;
    }
}
