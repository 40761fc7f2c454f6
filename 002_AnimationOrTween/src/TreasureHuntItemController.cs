/*
 * Drives one slot of the treasure-hunt board, showing a TreasureHuntItemData as an icon with an
 * optional coloured back. Clicks and calls from TreasureHuntRightController set flags that Update
 * consumes. A reversed TweenScale collapses the slot to x scale 0, where Update swaps its visuals
 * and plays the tween forward, giving a flip. Slots are chained through NextGO: closed slots move
 * to their TragGO one after another. Once the chain reaches the slot named Item1, the slots move
 * back to their start positions in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-slot reward data. IcoName names the icon sprite, and ID must parse as an int for the draw
/// lookup. AllItemColorID above 0 turns on the coloured icon back using Color. TragGO is the move
/// target, and _StorageItem is what the tip shows.
/// </summary>
public class TreasureHuntItemData
{       
    public string Reward;   
    public string IcoName;
    public string ID;
    public int Type;
    public string Name;
    public int Sort;
    public int NextSort;
    public int Percentage;
    public int Mount;
    public int AllItemColorID;
    public GameObject TragGO;
    public Color Color;
    public StorageItem _StorageItem;
    public string ProductID = string.Empty;
    
}

public class TreasureHuntItemController : MonoBehaviour
{    
    public GameObject RightGO;
    private TreasureHuntRightController THRight;
    
    public GameObject NextGO;
    private TreasureHuntItemController NextItem;

    public TreasureHuntItemData data;
    private UIFilledSprite UIIco;
    private UISlicedSprite UILastBg;
    public GameObject IconBackGO;
    private UISlicedSprite UIIconBack;
    private GameObject BgGO;
    private TweenScale tween;
    /// <summary>
    /// Created in Start as an empty sibling at the slot's starting local position; RecoverMove
    /// moves the slot back to it.
    /// </summary>
    public GameObject OldGO;    
    private BoxCollider Boxc;
    private bool isClose = false;
    private bool isOpen = false;
    private bool isMove = false;

    /// <summary>
    /// Set by the previous slot in the chain. StartMove only takes effect once this slot's close
    /// has finished and its x scale is back at 1; RecoverMove acts on the next Update.
    /// </summary>
    public bool RecoverMove = false;
    public bool StartMove = false;
    /// <summary>
    /// Cleared by SetIco so Refresh no longer restores this slot's own icon over the one given
    /// there.
    /// </summary>
    public bool isInit = true;

    /// <summary>
    /// These are consumed once by the next open in Update and then set to null. The Data copies
    /// below persist, so later clicks can show the matching tip.
    /// </summary>
    private TreasureHuntItemData SetICOTrHu;
    private TreasureHuntItemData SlectTrHu;

    private TreasureHuntItemData SlectTrHuData;
    private TreasureHuntItemData SetICOTrHuData;    
    
    // Use this for initialization    
	void Start ()
    {        
        THRight = RightGO.GetComponent<TreasureHuntRightController>();

        OldGO = new GameObject();
        OldGO.transform.parent = this.transform.parent;      
        OldGO.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.z);
        OldGO.transform.localScale = Vector3.zero;	
                
        Boxc = this.gameObject.GetComponent<BoxCollider>();    
	    tween = this.gameObject.GetComponent<TweenScale>();  
	    if (NextGO!=null)
        {
            NextItem = NextGO.GetComponent<TreasureHuntItemController>();
        }
                
        // Requires children named Background, IconBack, ICO and LastBackground.
        BgGO = transform.FindChild("Background").gameObject;
        IconBackGO = transform.FindChild("IconBack").gameObject;
        UIIco = transform.FindChild("ICO").GetComponent<UIFilledSprite>(); 
        UILastBg = transform.FindChild("LastBackground").GetComponent<UISlicedSprite>();
        UIIconBack = IconBackGO.GetComponent<UISlicedSprite>();

        // The backs start at zero scale and become visible when Refresh sets them to 50 and 60.
        IconBackGO.transform.localScale = new Vector3(0, 0, 1);
        BgGO.transform.localScale = new Vector3(0, 0, 1);
        UIIconBack.depth = 10;
        tween.duration = 0.25f;

        UIEventListener.Get(this.gameObject).onClick = delegate(GameObject go)
        {            
            TreasureHuntRightController.mInstance.RefreshMoney();
            // When RunIndex is 2, a click reveals the drawn reward on this slot; otherwise it only
            // shows a tip for whichever item the slot currently displays.
            if (THRight.RunIndex == 2)
            {
                THRight.SetBox();

                UIIco.spriteName = data.IcoName;
                UIIco.MakePixelPerfect();

                THRight.BoxCollider(false);                
                TreasureHuntItemController SelectItem = null;
                List<TreasureHuntItemController> list = new List<TreasureHuntItemController>();
                // Finds the sibling whose data ID, parsed as an int, equals
                // PhotonNetwork.TreasureHuntID. int.Parse throws on a non-numeric ID. The code
                // after the loop needs a match, because SelectItem stays null without one.
                for (int i = 0; i < this.gameObject.transform.parent.GetChildCount(); i++)
                {
                    if (this.gameObject.transform.parent.GetChild(i).GetComponent<TreasureHuntItemController>().data != null)
                    {
                        if (int.Parse(this.gameObject.transform.parent.GetChild(i).GetComponent<TreasureHuntItemController>().data.ID) == PhotonNetwork.TreasureHuntID)
                        {
                            SelectItem = this.gameObject.transform.parent.GetChild(i).GetComponent<TreasureHuntItemController>();
                            break;
                        }
                    }
                }
                UIIco.spriteName = SelectItem.data.IcoName;
                UIIco.MakePixelPerfect();
                UIIconBack.enabled = true;          
                if (SelectItem.data.AllItemColorID > 0)
                {              
                    UIIconBack.color = SelectItem.data.Color;                    
                }
                else
                {
                    UIIconBack.enabled = false;
                }
                SlectTrHuData = SelectItem.data;
                SlectTrHu = SelectItem.data;
                // The reverse tween collapses the slot. With isOpen set, Update shows the drawn
                // icon once x scale hits 0 and then plays the tween forward.
                tween.Play(false);
                THRight.StartRandom(this);
                isOpen = true;
                THRight.OpenAward(SelectItem, this.gameObject);
            }
            else if (THRight.CutTrHuCr == this.gameObject)
            {
                // This is the drawn slot, so the tip shows the drawn item rather than the slot's
                // own data.
                Tips.Show(SlectTrHuData._StorageItem);
            }
            else if (THRight.ChangeGo == this.gameObject)
            {
                // SetIco last changed this slot's icon, so the tip follows the data given there.
                Tips.Show(SetICOTrHuData._StorageItem);
            }
            else
            {
                Tips.Show(data._StorageItem);
            }

        };
        this.gameObject.transform.localScale = new Vector3(1, 0, 1);
    }

    public void BoxCollider(bool flag)
    {
        Boxc.enabled = flag;
    }
    
    /// <summary>
    /// 关闭一个icon
    /// </summary>
    public void CloseItem()
    {
        tween.Play(false);
        // Update hides the icon and shows LastBackground at x scale 0, then sets isMove so the
        // slot can join the move chain.
        isClose = true;

    }
    /// <summary>
    /// 打开一个icon
    /// </summary>
    public void OpenItem()
    {
        tween.Play(false);
        isOpen = true;
    }
    /// <summary>
    /// 刷新各个Item的显示大小
    /// </summary>
    public void Refresh(bool flag)
    {
        IconBackGO.transform.localScale = new Vector3(50, 50, 0);
        BgGO.transform.localScale = new Vector3(60, 60, 1);   
        if (tween != null)
        {            
            // Once a drawn slot exists, every other slot is flipped open.
            if (THRight.CutTrHuCr != null)
            {
                if (THRight.CutTrHuCr != this.gameObject)
                {
                    tween.Play(false);
                    isOpen = true;                   
                }
            }
        }
        if (THRight.CutTrHuCr != this.gameObject)
        {
            if (isInit)
            {               
                UIIco.spriteName = data.IcoName;
                UIIco.MakePixelPerfect();  // 将Icon 图设置为原始图片尺寸 
                UIIconBack.enabled = true;
                if (data.AllItemColorID > 0)
                {
                    UIIconBack.color = data.Color;
                }
                else
                {
                    UIIconBack.enabled = false;
                }
            }
        }
        // ReSet flips this slot open too, including the drawn slot.
        if (THRight.ReSet)
        {
            tween.Play(false);
            isOpen = true;
        }
    }
    /// <summary>
    /// 设置动画后的ICON
    /// </summary>
    /// <param name="redata"></param>
    public void SetIco(TreasureHuntItemData redata)
    {     
        // Recording this slot as ChangeGo makes a later click show the tip for redata instead of
        // the slot's own data.
        THRight.ChangeGo = this.gameObject;
        isInit = false;
        UIIco.spriteName = redata.IcoName;
        UIIco.MakePixelPerfect();
        SetICOTrHuData = redata;
        SetICOTrHu = redata;
    }
    /// <summary>
    /// The 0.05 s delay staggers the chain: each slot starts moving no sooner than 0.05 s after the
    /// previous one.
    /// </summary>
    private System.Collections.IEnumerator CloseWaitForSeconds()
    {                
        yield return new WaitForSeconds(0.05f);
        NextItem = NextGO.GetComponent<TreasureHuntItemController>();
        NextItem.StartMove = true;
    }
    private System.Collections.IEnumerator OpenWaitForSeconds()
    {        
        yield return new WaitForSeconds(0.05f);
        NextItem = NextGO.GetComponent<TreasureHuntItemController>();
        NextItem.RecoverMove = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Waits until Manager.AssetAtlas is loaded and data is assigned, then fills the icon and
        // its coloured back from data.
        if (UIIco.atlas == null && Manager.AssetAtlas != null && data!=null)
        {
            UIIco.atlas = Manager.AssetAtlas; 
            UIIco.spriteName = data.IcoName;
            UIIco.MakePixelPerfect();
            UIIconBack.enabled = true;
            if (data.AllItemColorID > 0)
            {
                UIIconBack.color = data.Color;
            }
            else
            {
                UIIconBack.enabled = false;
            }
        }
        if (isClose)
        {
            // This compares exactly with 0, so it relies on the reversed tween ending at x scale
            // 0.
            if (this.transform.localScale.x == 0)
            {
                UIIco.enabled = false;
                UIIconBack.enabled = false;
                UILastBg.enabled = true;

                tween.Play(true);
                isClose = false;
                isMove = true;
            }
        }
        if (isOpen)
        {
            if (this.transform.localScale.x == 0)
            {
                UIIco.enabled = true;
                // Own data first decides whether the back shows; then SetICOTrHu and SlectTrHu
                // override it in turn, and both are cleared so a later flip falls back to own
                // data. Example: if both are set, SlectTrHu's colour is the one shown.
                UIIconBack.enabled = false;
                if (data.AllItemColorID > 0)
                {
                    UIIconBack.enabled = true;                    
                }
                if (SetICOTrHu != null)
                {
                    UIIconBack.enabled = true;
                    if (SetICOTrHu.AllItemColorID > 0)
                    {
                        UIIconBack.color = SetICOTrHu.Color;
                    }
                    else
                    {
                        UIIconBack.enabled = false;
                    }
                    SetICOTrHu = null;
                }
                if (SlectTrHu != null)
                {
                    UIIconBack.enabled = true;
                    if (SlectTrHu.AllItemColorID > 0)
                    {
                        UIIconBack.color = SlectTrHu.Color;
                    }
                    else
                    {
                        UIIconBack.enabled = false;
                    }
                    SlectTrHu = null;
                }
                UILastBg.enabled = false;
                tween.Play(true);
                isOpen = false;
            }
        }

        if (isMove)
        {
            //关闭时候走到这里
            if (this.transform.localScale.x == 1 && StartMove)
            {
                iTween.MoveTo(this.gameObject, iTween.Hash("position", data.TragGO.transform, "time", 0.5f));//移动到屏幕中间
                isMove = false;
                // The slot whose next is Item1 ends the closing chain and instead starts the
                // return chain by setting Item1's RecoverMove.
                if (NextGO.name != "Item1")
                {
                    StartCoroutine(CloseWaitForSeconds());
                }
                else
                {
                    StartCoroutine(OpenWaitForSeconds());

                }
                StartMove = false;
            }            
        }
        
        //打开时候会到这里
        if (RecoverMove)
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("position", OldGO.transform, "time", 0.5f));
            BoxCollider(true);
            // Recovery is passed on without the 0.05 s delay, and it stops at the slot whose next
            // is Item1.
            if (NextGO.name != "Item1")
            {
                NextItem.RecoverMove = true;
            }
            RecoverMove = false;
        }
    }
}
