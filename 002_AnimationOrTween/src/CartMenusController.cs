/*
 * Drives the shop's category tabs. Recommend starts selected and the other four tab backgrounds
 * are tinted dark grey. Clicking a tab other than the current one swaps the highlighted button and
 * the visible product grid through SetBgColor and asks ProductsController to show that category.
 * The Equip and Weapon tabs also show a scrollable list of sub-types, rebuilt from
 * productsController's equipTypes or weaponTypes, while the other tabs hide it. The current tab
 * and grid live in cutGameObject and cutGridGameObject, which SetBgColor updates.
 */
using UnityEngine;

public class CartMenusController : MonoBehaviour
{
    public GameObject ProductsGo;
    public ProductsController productsController;
    public GameObject ConvertButton;
    public GameObject EquipButton;
    public GameObject PropButton;
    public GameObject WeaponButton;
    public GameObject RecommendButton;
    public GameObject RecommendGrid;
    public GameObject EquipGrid;
    public GameObject WeaponGrid;
    public GameObject PropGrid;
    public GameObject ConverGrid;
    /// <summary>
    /// Currently selected tab button and its grid; they start as RecommendButton and RecommendGrid.
    /// </summary>
    GameObject cutGameObject;
    GameObject cutGridGameObject;
    public UIPanel typeDragPanel;
    public UIGrid typeUIGrid;
    public GameObject prefabGoodType;
    public static CartMenusController mIns;

    void Awake()
    {
        mIns = this;
    }
    /// <summary>
    /// Background tint of unselected tabs.
    /// </summary>
    Color colr = new Color(0.2627451f, 0.2627451f, 0.2627451f);
    public GameObject varietyGO;      // 品种列表
    public UIScrollBar varietyScrollBar;
    // Use this for initialization
    void Start()
    {
        varietyGO.SetActive(false);
        cutGameObject = RecommendButton;
        cutGridGameObject = RecommendGrid;
        varietyScrollBar.scrollValue = 0;
        EquipButton.transform.FindChild("Background").GetComponent<UISlicedSprite>().color = colr;
        PropButton.transform.FindChild("Background").GetComponent<UISlicedSprite>().color = colr;
        ConvertButton.transform.FindChild("Background").GetComponent<UISlicedSprite>().color = colr;
        WeaponButton.transform.FindChild("Background").GetComponent<UISlicedSprite>().color = colr;
        UIEventListener.Get(ConvertButton).onClick = delegate(GameObject go)
        {
            varietyGO.SetActive(false);
            typeDragPanel.enabled = false;
            // Clicking the tab that is already selected only updates the sub-type list's
            // visibility and does not reload products.
            if (go != cutGameObject)
            {
                SetBgColor(go, ConverGrid);
                productsController.Show(SelectType.Convert, default(SGoodType), null);
            }
        };
        UIEventListener.Get(EquipButton).onClick = delegate(GameObject go)
        {
            varietyGO.SetActive(true);
           varietyScrollBar.scrollValue = 0;
           if (go != cutGameObject)
            {
                typeDragPanel.enabled = true;           // 打开品种拖拽面板
                SetBgColor(go, EquipGrid);
                // Equip opens on the helmet sub-type; the sub-type list is cleared and refilled
                // with one GoodType entry per equipment type.
                SGoodType sg = new SGoodType();
                sg.EquipType = EquipmentType.HelMet;
                sg.ItemType = ItemType.Equip_Other;
                productsController.Show(SelectType.Equip, sg, null);
                GameUIGrid.DestoryAllItems(typeUIGrid);
                foreach (EquipmentType et in productsController.equipTypes) {
                    SGoodType sgt = new SGoodType();
                    sgt.EquipType = et;
                    sgt.ItemType = ItemType.Equip_Other;
                    GameUIGrid.AddItem<GoodType, SGoodType>(typeUIGrid, prefabGoodType, sgt);
                }
                typeUIGrid.Reposition();
            }
        };
        UIEventListener.Get(WeaponButton).onClick = delegate(GameObject go)
        {
            varietyGO.SetActive(true);
            varietyScrollBar.scrollValue = 0;
            // Unlike Equip, the weapon tab also sets the bar size to 1 and leaves repositioning to
            // Update.
            varietyScrollBar.barSize = 1;
            if (go != cutGameObject)
            {
                typeDragPanel.enabled = true;           // 打开品种拖拽面板
                SetBgColor(go, WeaponGrid);
                SGoodType sg = new SGoodType();
                sg.WeaponType = WeaponType.Axe;
                sg.ItemType = ItemType.Equip;
                productsController.Show(SelectType.Weapon, sg, null);
                GameUIGrid.DestoryAllItems(typeUIGrid);
                foreach (WeaponType wt in productsController.weaponTypes)
                {
                    SGoodType sgt = new SGoodType();
                    sgt.WeaponType = wt;
                    sgt.ItemType = ItemType.Equip;
                    GameUIGrid.AddItem<GoodType, SGoodType>(typeUIGrid, prefabGoodType, sgt);
                }
            }
        };
        UIEventListener.Get(PropButton).onClick = delegate(GameObject go)
        {
            varietyGO.SetActive(false);
            typeDragPanel.enabled = false;
            if (go != cutGameObject)
            {
                SetBgColor(go, PropGrid);
                productsController.Show(SelectType.Prop, default(SGoodType), null);
            }
        };
        UIEventListener.Get(RecommendButton).onClick = delegate(GameObject go)
        {
            varietyGO.SetActive(false);
            typeDragPanel.enabled = false;
            if (go != cutGameObject)
            {
                SetBgColor(go, RecommendGrid);
                productsController.Show(SelectType.Rommend, default(SGoodType), null);
            }
        };
    }

    /// <summary>
    /// Dims the previous tab and whitens the new one, hides the previous grid's parent by scaling
    /// it to zero and deactivating it, then shows the new one at full scale. The panel is disabled
    /// and enabled again so its OnDisable and OnEnable both run. The stored selection is updated
    /// last because the old values are still needed above.
    /// </summary>
    void SetBgColor(GameObject go, GameObject gridgo)
    {
        cutGameObject.transform.FindChild("Background").GetComponent<UISlicedSprite>().color = colr;
        go.transform.FindChild("Background").GetComponent<UISlicedSprite>().color = Color.white;
        cutGridGameObject.transform.parent.localScale = new Vector3(0f,0f,0f);
        cutGridGameObject.transform.parent.gameObject.SetActiveRecursively(false);
        gridgo.transform.parent.gameObject.SetActiveRecursively(true);
        gridgo.transform.parent.localScale = new Vector3(1f,1f,1f);
        gridgo.transform.parent.GetComponent<UIPanel>().enabled = false;
        gridgo.transform.parent.GetComponent<UIPanel>().enabled = true;
        cutGridGameObject = gridgo;
        cutGameObject = go;

    }

    void Update()
    {
      // Flags the sub-type grid for repositioning every frame, so new entries get laid out without
      // a direct call.
      typeUIGrid.repositionNow = true;
    }
}
