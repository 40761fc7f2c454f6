/*
 * Controls one reward item slot in the task panel: it holds the item data, its icon sprite, a
 * count label and a selection highlight. A slot that has a NameGO only opens the item tip when
 * clicked. Any other slot can be selected: clicking it deselects
 * TaskRightController.SelectTaskReward and becomes the selected one. ReSet redraws the slot from
 * ID-independent fields such as ICOName, Num and Type, and Hide removes it from view.
 */
using System;
using LitJson;
using UnityEngine;
using JsonFx.Json;
using DB.Model;

/// <summary>
/// 任务里面的道具控制
/// </summary>
public class TaskRewardController : MonoBehaviour{
   
    public int ID;
    public int Num;
    public string ICOName;
    public string Type;
    public GameObject ICOGO;         //道具图标
    public GameObject CutBGGO;       //选中底图
    public GameObject ICOBKGO;       //道具底图
    public GameObject NumGO;         //道具数量显示
    public GameObject NameGO;        //道具名称显示

    UIFilledSprite UIICO;
    UISlicedSprite UIICOBKGO;
    UISlicedSprite UICutBGGO;
    UILabel UINumGO;
    UILabel UINameGO;

    TweenColor UITweem;
    public StorageItem item;
    UILabel NumLabel;
    public Color color = Color.white;
    void Start()
    {
        // The count label is the child named "Label", separate from NumGO.
        NumLabel = transform.FindChild("Label").GetComponent<UILabel>();
        UIICO = ICOGO.GetComponent<UIFilledSprite>();
        UIICOBKGO = ICOBKGO.GetComponent<UISlicedSprite>();
        // UITweem and UICutBGGO are only fetched when NameGO is null, so SetSelect and
        // SetNotSelect need that kind of slot. The selectable click handler also needs
        // SelectTaskReward to be set beforehand.
        if (NameGO != null)
        {
            UINumGO = NumGO.GetComponent<UILabel>();
            UINameGO = NameGO.GetComponent<UILabel>();

            UIEventListener.Get(gameObject).onClick += delegate(GameObject go) {
                Tips.Show(item);
            };
        } else {
            UITweem = CutBGGO.GetComponent<TweenColor>();
            UICutBGGO = CutBGGO.GetComponent<UISlicedSprite>();
            SetNotSelect();

            UIEventListener.Get(gameObject).onClick += delegate(GameObject go)
            {
                Tips.Show(item);
                TaskRightController.SelectTaskReward.SetNotSelect();
                TaskRightController.SelectTaskReward = this;
            };
        }


        // A slot whose label already reads "*99" at start is hidden.
        if (NumLabel.text == "*99")
        {
            Hide();
        }
        
    }
    /// <summary>
    /// 选择变为未选中状态
    /// </summary>
    public void SetNotSelect() {
        UITweem.enabled = false;
        UICutBGGO.enabled = false;
    }

    /// <summary>
    /// 选择变为选中状态
    /// </summary>
    public void SetSelect() {
        UITweem.enabled = true;
        UICutBGGO.enabled = true;
    }
    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        gameObject.transform.localScale = new Vector3(0, 0, 0);
        gameObject.SetActiveRecursively(false);
    }
    /// <summary>
    /// 重置
    /// </summary>
    public void ReSet()
    {
        // Example: Num 5 gives the label "*5". The icon background is enabled and tinted with
        // color only for the Equip and Weapon types.
        gameObject.SetActiveRecursively(true);
        gameObject.transform.localScale = new Vector3(1, 1, 1);
        UIICO.spriteName = ICOName;
        UIICO.MakePixelPerfect();

        NumLabel.text = "*" + Num;
        if ("Equip" == Type || "Weapon" == Type)
        {
            UIICOBKGO.enabled = true;
            UIICOBKGO.color = color;
        }
        else { 
            UIICOBKGO.enabled = false;
        }
    }
    private void ShowTip() {
    }
}
