/*
 * Runs a step-by-step combat tutorial driven by the Index property, which goes from 0 to 7. A step
 * starts only after the player clicks this object and GameManager's OnNumberChange event has
 * fired, in either order. NextClick then starts that step's coroutine, which spawns practice
 * monsters tagged with the current Index and shows hints and highlights. A step ends in Update, or
 * when a TutorialsMonsterController hit advances Index and calls the matching Finish method, which
 * re-enables the click collider and slides the next message in; after step 7, progress is saved
 * and MainScene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class TutorialsGameController : MonoBehaviour
{
    public GameObject Click;
    public GameObject copyBAPointer;
    public GameObject BAPointer;

    public GameObject Message;
    public UILabel MessageLabel;
    public GameObject MessageButtom;
    public GameObject JiupGO;
    public GameObject Drag;
    public GameObject Finish;
    public GameObject Bubble;
    UILabel BubbleLabel;
    GameObject BubbleSprite;
    /// <summary>
    /// Set by Move; while true, Update watches the player's x to end step 0.
    /// </summary>
    bool isMove = false;
    /// <summary>
    /// Set by Shot so that Update ends that step once Monster1 and Monster3 are both gone.
    /// </summary>
    bool isShot = false;
    GameObject Monster1;
    GameObject Monster2;
    GameObject Monster3;
    /// <summary>
    /// Changes are reported to EventController only when the value differs and TutorialsController
    /// is in task mode, so writing the same value again does nothing.
    /// </summary>
    int _Index = 0; public int Index { set { if (_Index != value) { _Index = value; if (null != EventController.mInstance && TutorialsController.mySelf.isTask) { EventController.mInstance.Tutorial(value); } } } get { return _Index; } }
    Camera uiCamera;

    public GameObject Player;
    BoxCollider Box;
    public static TutorialsGameController mySelf;
    /// <summary>
    /// While true, Update keeps UISelect on the drag control; Angle sets it and FinishAngle clears
    /// it.
    /// </summary>
    bool isDarg = false;
    /// <summary>
    /// One-shot guards: each step's coroutine starts at most once, even if NextClick runs again at
    /// the same Index.
    /// </summary>
    private bool isFire = true;
    private bool isAngle = true;
    private bool isAddPower = true;
    private bool misShot = true;
    private bool isPower = true;
    void Start()
    {
        // Static handle that TutorialsMonsterController uses to read and advance Index.
        mySelf = this;
        PlayerInfo.mapNum = 1;
        EnterGameScene.mInstance.StartGame();
        // Only the right-move control is shown at first, because step 0 ends when the player's x
        // passes 0.
        FireButtonController.Hide();
        ControllPanelController.Hide();
        LeftMoveController.Hide();
        RightMoveController.Show();
        BubbleLabel = Bubble.transform.FindChild("Label").GetComponent<UILabel>();
        BubbleSprite = Bubble.transform.FindChild("Sprite").gameObject;
        Drag = transform.parent.Find("Aim/DragInCircle").gameObject;
        // The pointer is cloned and parked at x -1000, out of view, until Move places it.
        BAPointer = Instantiate(copyBAPointer) as GameObject;
        BAPointer.transform.position = new Vector3(-1000, 0, 0);
        BAPointer.transform.localScale = new Vector3(0.015f, 0.015f, 0);
        Box = gameObject.GetComponent<BoxCollider>();
        // The player is found by the name pattern Player_ plus its ID; Move looks it up again if
        // this is still null.
        Player = GameObject.Find("Player_" + Manager.Player.ID);
        uiCamera = transform.parent.GetComponent<Camera>();
        // The Index setter reports only changes and _Index already starts at 0, so step 0 is
        // reported here directly.
        if (null != EventController.mInstance)
        {
            EventController.mInstance.Tutorial(0);
        }
        DragInCircle.mInstance.SetVisibles(false);
        MessageLabel.text = "欢迎来到弹弹王国，伟大的先知预测出今天会诞生出一位伟大的英雄，也许她说的就是你，现在快让我们开始一段变强的旅程吧!";
        // Clicks on this object's collider (Box) drive NextClick; each click disables Box, and
        // each Finish method enables it again.
        UIEventListener.Get(gameObject).onClick = NextClick;
        // The skip button does the same room and UI teardown as the completion branch in
        // NextClick, but hands off to Manager.Tutorials.Jump instead of loading MainScene.
        UIEventListener.Get(JiupGO).onClick = delegate(GameObject go)
        {
            PhotonNetwork.LeaveRoom();
            GameObject DontDestroyUION = Instantiate(dontDestroyUI) as GameObject;
            DontDestroyUION.name = "DontDestroyUI";
            BackgroundController.HideBackground();
            Manager.Tutorials.Jump();
        };
        // The number-change event is the second half of the click handshake; see
        // mInstance_OnNumberChange.
        GameManager.mInstance.OnNumberChange += new GameManager.EventHandler(mInstance_OnNumberChange);
        UIImg.enabled = false;
        UIPoint.enabled = false;
    }
    /// <summary>
    /// Starts the step for the current Index. Index 5 has no branch, so a call at 5 only clears
    /// isNextClick.
    /// </summary>
    void NextClick(GameObject go)
    {
        // Disabling the collider blocks repeat clicks and tells mInstance_OnNumberChange that a
        // click is waiting.
        Box.enabled = false;
        // Index 1 is the only step that starts on a click alone, without the number-change event.
        if (isNextClick || Index == 1)
        {
            if (Index < 7)
            {
                // Slides the message panel to local y -50 over 0.5 s; the Finish methods bring it
                // back to y 50 with the next instruction.
                iTween.MoveTo(Message, iTween.Hash("y", -50, "time", 0.5f, "easetype", "easeInOutBack", "islocal", true));
            }
            if (Index == 0)
            {
                Move();
            }
            else if (Index == 1)
            {
                if (isFire)
                {
                    StartCoroutine(Fire());
                    isFire = false;
                }
            }
            else if (Index == 2)
            {
                if (isAngle)
                {
                    StartCoroutine(Angle());
                    isAngle = false;
                }
            }
            else if (Index == 3)
            {
                if (isAddPower)
                {
                    StartCoroutine(AddPower());
                    isAddPower = false;
                }
            }
            else if (Index == 4)
            {
                if (misShot)
                {
                    StartCoroutine(Shot());
                    misShot = false;
                }
            }
            else if (Index == 6)
            {
                if (isPower)
                {
                    StartCoroutine(Power());
                    isPower = false;
                }
            }
            else if (Index >= 7)
            {
                // Writing 1 here also makes TutorialsServer.OnJoinedRoom return early on later
                // joins.
                PlayerPrefs.SetInt("TutorialsIndex", 1);

                Hashtable values = new Hashtable();
                values.Add("PI", Manager.Player.ID);
                values.Add("C", 1);
                // The progress record is sent first; leaving the room and loading MainScene happen
                // only in the reply callback.
                Manager.WebServer.LoadDBCode("Object", "CourseProgress", values, delegate(string val)
                {
                    TutorialsController.isUpdate = true;
                    Manager.TaskManager.Trigger(0, null, 17);
                    PhotonNetwork.LeaveRoom();
                    GameObject DontDestroyUION = Instantiate(dontDestroyUI) as GameObject;
                    DontDestroyUION.name = "DontDestroyUI";
                    BackgroundController.HideBackground();
                    Application.LoadLevelAsync("MainScene");
                });
            }
            // Consumed for each step: the next step needs a fresh number-change event.
            isNextClick = false;
        }
    }
    /// <summary>
    /// Arms isNextClick. If Box is already disabled, the player clicked before the event arrived,
    /// so the step starts now. Example: a click at Index 2 with isNextClick false only disables
    /// Box; when the event fires, NextClick(null) starts Angle.
    /// </summary>
    void mInstance_OnNumberChange(bool _isLeave)
    {
        isNextClick = true;
        if (!Box.enabled)
        {
            NextClick(null);
        }
    }
    public GameObject dontDestroyUI;
    public GameObject FireGo;

    /// <summary>
    /// Points TBDragOrbit back at the player. Each tutorial monster points it at itself in its
    /// Start, and the step coroutines call this after a delay.
    /// </summary>
    public void MovePlayer()
    {
        if (null == _tagPlayer)
        {
            _tagPlayer = GameObject.Find("Player_" + Manager.Player.ID);
        }
        TBDragOrbit.Player = _tagPlayer;
    }
    public UIFilledSprite UIImg;
    public UISlicedSprite UISelect;
    public UISlicedSprite UIPoint;
    /// <summary>
    /// Enables the fire button's collider at once. While a step is shown and Index is below 7, it
    /// shows the controls again after 2 s; at Index 6 it first parks the hints and sets dander back
    /// to 1.
    /// </summary>
    public IEnumerator ShowUI()
    {
        FireGo.GetComponent<BoxCollider>().enabled = true;
        if (Index < 7)
        {
            if (Index == 6 && isShow)
            {
                Reset();
                yield return new WaitForSeconds(2f);
                StrokeController.mInstance.dander = 1;
                FireButtonController.Show();
                ControllPanelController.Show();
                LeftMoveController.Show();
                RightMoveController.Show();
            }
            else if(isShow)
            {
                yield return new WaitForSeconds(2f);
                FireButtonController.Show();
                ControllPanelController.Show();
                LeftMoveController.Show();
                RightMoveController.Show();
            }
        }
    }
    private IEnumerator Power()
    {

        // Step 6: highlights a control, sets dander to 1 and spawns a monster at x 13, which
        // TutorialsMonsterController scales down and gives a larger collider.
        UIImg.spriteName = "GUI_Tooltip05";
        UIImg.MakePixelPerfect();
        UIImg.enabled = true;

        UISelect.transform.localScale = new Vector3(120, 60, 1);
        UISelect.transform.localPosition = new Vector3(155, 147, 0);
        UISelect.enabled = true;
        cindex = 0;

        isShow = true;
        StrokeController.mInstance.dander = 1;
        GameFinish(false);
        Monster(new Vector3(13, -0.3f, 0));

        FireButtonController.Show();
        ControllPanelController.Show();
        yield return new WaitForSeconds(1.5f);
        MovePlayer();
        yield return new WaitForSeconds(0.5f);
        BubbleLabel.text = "请[ff0000]点击[-]这里,再按FIRE!";
        iTween.MoveTo(Click, iTween.Hash("position", new Vector3(160, 92, -2), "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
        Bubble.transform.localPosition = new Vector3(90, 200, -2);

    }
    //完成力量
    public IEnumerator FinishPower()
    {
        // Called from the step-6 monster's Hit once Index reaches 7. Index stays at 7, so the next
        // click takes the completion branch in NextClick.
        UIPoint.enabled = false;

        UIImg.enabled = false;

        UISelect.enabled = false;
        isShow = false;
        FireButtonController.Hide();
        ControllPanelController.Hide();
        Box.enabled = true;
        GameFinish(true);
        Reset();

        yield return new WaitForSeconds(0);
        MessageLabel.text = "任务完成,赶快去领取奖励吧!";
        iTween.MoveTo(Message, iTween.Hash("y", 50, "time", 0.5f, "easetype", "easeInOutBack", "islocal", true));

    }
    /// <summary>
    /// The getter increments before it returns: after a step resets cindex to 0, reads give 1, 2, 3
    /// and so on.
    /// </summary>
    int cindex = 0; public int Cindex { set { cindex = value; } get { cindex++; return cindex; } }

    private IEnumerator Shot()
    {
        // Step 4 spawns two monsters, both tagged with Index 4. The first hit raises Index to 5;
        // the second monster still takes a hit because OnTriggerEnter also accepts 5, and Hit does
        // not raise Index past 5.
        UIImg.spriteName = "GUI_Tooltip04";
        UIImg.MakePixelPerfect();
        UIImg.enabled = true;

        UISelect.transform.localScale = new Vector3(260, 70, 0);
        UISelect.transform.localPosition = new Vector3(-107, 84, 0);
        UISelect.enabled = true;
        cindex = 0;

        isShow = true;
        isShot = true;
        GameFinish(false);
        Monster1 = Monster(new Vector3(12, 0, 0) );
        Monster3 = Monster(new Vector3(11.5f, -1.2f, 0) );

        FireButtonController.Show();
        ControllPanelController.Show();
        yield return new WaitForSeconds(1);
        MovePlayer();
        yield return new WaitForSeconds(0.5f);
        BubbleLabel.text = "用更多的技能搭配,更有效的击杀大片敌人吧!";
        // MoveClick keeps repeating its swipe until GetClick clears this flag.
        isMoveClick = true;
        StartCoroutine(MoveClick());
        Bubble.transform.localPosition = new Vector3(-265, 152, -2);

    }
    //完成射击
    public IEnumerator FinishShot()
    {
        UIPoint.enabled = false;

        UIImg.enabled = false;

        UISelect.enabled = false;
        isShow = false;
        // Moves Index from 5 to 6, so the next click starts Power.
        Index++;
        GameFinish(false);
        FireButtonController.Hide();
        ControllPanelController.Hide();
        yield return new WaitForSeconds(1f);

        Box.enabled = true;
        GameFinish(true);
        Reset();
        MessageLabel.text = "强盗头子来了,用大招去消灭它吧!";
        iTween.MoveTo(Message, iTween.Hash("y", 50, "time", 0.5f, "easetype", "easeInOutBack", "islocal", true));

    }
    //增加力量
    private IEnumerator AddPower()
    {
        UIImg.spriteName = "GUI_Tooltip04";
        UIImg.MakePixelPerfect();
        UIImg.enabled = true;

        // UISelect goes under the bottom control panel for this step, right after FinishAngle
        // returned it to this object.
        UISelect.transform.parent = gameObject.transform.parent.transform.FindChild("BottomAnchor/ControllPanelController").transform;

        UISelect.transform.localScale = new Vector3(260, 70, 0);
        UISelect.transform.localPosition = new Vector3(-107, 84, 0);
        UISelect.enabled = true;
        cindex = 0;
        isShow = true;
        GameFinish(false);
        Monster(new Vector3(7.5f, -0.55f, 0));
        FireButtonController.Show();
        ControllPanelController.Show();
        yield return new WaitForSeconds(1);
        MovePlayer();
        yield return new WaitForSeconds(0.3f);
        BubbleLabel.text = "[ff0000]拖拽[-]技能栏,并[ff0000]点击[-]选择顺手的技能消灭敌人!";   
        Click.transform.localPosition = new Vector3(-50, 40, -2);
        isMoveClick = true;
        StartCoroutine(MoveClick());
        Bubble.transform.localPosition = new Vector3(-195, 152, -2);
    }
    private bool isMoveClick = false;
    private bool isNextClick = false;
    /// <summary>
    /// Swipes the Click hand from x -50 to -150 and back (0.6 s out, 0.2 s back, 1 s per cycle) by
    /// restarting itself while isMoveClick is true. Once the flag is cleared, the next cycle sends
    /// the hand to x -800.
    /// </summary>
    IEnumerator MoveClick()
    {
        if (isMoveClick)
        {
            iTween.MoveTo(Click, iTween.Hash("position", new Vector3(-150, 40, -2), "time", 0.6f, "easetype", iTween.EaseType.linear, "islocal", true));
            yield return new WaitForSeconds(0.6f);
            iTween.MoveTo(Click, iTween.Hash("position", new Vector3(-50, 40, -2), "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
            yield return new WaitForSeconds(0.4f);
            StartCoroutine(MoveClick());
        }
        else
        {
            iTween.MoveTo(Click, iTween.Hash("position", new Vector3(-800, 40, -2), "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
        }
    }
    //完成加力量
    public IEnumerator FinishAddPower()
    {
        // Called from the step-3 monster's Hit once Index reaches 4; Index is not changed here.
        UIPoint.enabled = false;

        UIImg.enabled = false;

        UISelect.enabled = false;
        isShow = false;
        FireButtonController.Hide();
        ControllPanelController.Hide();
        Box.enabled = true;
        GameFinish(true);
        Reset();
        yield return new WaitForSeconds(0);
        MessageLabel.text = "用更多的技能搭配,更有效的击杀大片敌人吧!";
        iTween.MoveTo(Message, iTween.Hash("y", 50, "time", 0.5f, "easetype", "easeInOutBack", "islocal", true));

    }
    #region 角度
    private IEnumerator Angle()
    {
        // Step 2: shows the drag circle and enables skills, then moves the hand and bubble under
        // the drag control's parent so that their local positions use its space.
        cindex = 0;
        isShow = true;
        GameFinish(false);

        DragInCircle.mInstance.SetVisibles(true);
        Monster(new Vector3(13.1f, -0.55f, 0));
        FireButtonController.Show();
        ControllPanelController.Show();
        // Yielding a plain value waits one frame before the skills are enabled.
        yield return 1;
        SkillController.mInstance.SetAllSkillEnabel();
        yield return new WaitForSeconds(1);
        BubbleLabel.text = "请按住这里,调整角度,再按[ff0000]FIRE[-]!";
        yield return new WaitForSeconds(1);
        MovePlayer();
        isDarg = true;
        yield return new WaitForSeconds(0.5f);
        Click.transform.parent = Drag.transform.parent;
        iTween.MoveTo(Click, iTween.Hash("position", new Vector3(90, 40, 0), "time", 1f, "easetype", "easeInOutBack", "islocal", true));
        yield return new WaitForSeconds(1f);
        Bubble.transform.parent = Drag.transform.parent;
        // Offset from where the hand's tween ends: (90, 40, 0) plus (-64, 120, -1) gives (26, 160,
        // -1).
        Bubble.transform.localPosition = Click.transform.localPosition + new Vector3(-64, 120, -1);
        UIImg.spriteName = "GUI_Tooltip03";
        UIImg.MakePixelPerfect();
        UIImg.enabled = true;
        UISelect.enabled = true;
        UISelect.transform.localScale = new Vector3(75, 75, 0);
    }

    public IEnumerator FinishAngle()
    {
        // Called from the step-2 monster's Hit at Index 3. Clearing isDarg first stops Update from
        // reparenting UISelect before it is returned to this object.
        isDarg = false;
        UIPoint.enabled = false;
        UIImg.enabled = false;

        UISelect.enabled = false;
        UISelect.transform.parent = gameObject.transform;
        isShow = false;
        FireButtonController.Hide();
        ControllPanelController.Hide();
        Box.enabled = true;
        GameFinish(true);
        Reset();
        yield return new WaitForSeconds(0f);
        MessageLabel.text = "使用一些技能,去更有效的攻击敌人吧!";
        iTween.MoveTo(Message, iTween.Hash("y", 50, "time", 0.5f, "easetype", "easeInOutBack", "islocal", true));
    }
    #endregion
    #region 发射
    private IEnumerator Fire()
    {
        // Step 1: spawns a monster at x 7.5, points at FIRE and shows UIPoint under the bottom
        // control panel.
        SkillController.mInstance.SetAllSkillEnabel();
        cindex = 0;
        isShow = true;
        GameFinish(false);
        Monster(new Vector3(7.5f, -0.55f, 0));
        FireButtonController.Show();
        ControllPanelController.Show();
        yield return new WaitForSeconds(1);
        BubbleLabel.text = "请按住[ff0000]FIRE[-]键,蓄力到此处发射!";
        iTween.MoveTo(Click, iTween.Hash("position", new Vector3(330, 45, -2), "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
        Bubble.transform.localPosition = new Vector3(-238, 85, -2);
        UIImg.spriteName = "GUI_Tooltip02";
        UIImg.MakePixelPerfect();
        UIImg.enabled = true;
        UISelect.transform.localScale = new Vector3(130, 130, 0);
        UISelect.transform.localPosition = new Vector3(328, 77, 0);
        UIPoint.transform.parent = gameObject.transform.parent.transform.FindChild("BottomAnchor/ControllPanelController").transform;
        UIPoint.enabled = true;
        yield return new WaitForSeconds(1);
        MovePlayer();
    }

    public IEnumerator FinishFire()
    {
        // Called from the step-1 monster's Hit once Index reaches 2.
        UIPoint.enabled = false;

        UIImg.enabled = false;

        UISelect.enabled = false;
        isShow = false;
        FireButtonController.Hide();
        ControllPanelController.Hide();
        Box.enabled = true;
        GameFinish(true);
        Reset();
        yield return new WaitForSeconds(0f);
        MessageLabel.text = "远处又出现一个强盗,尝试调整角度并用更大的力度,攻击目标";
        iTween.MoveTo(Message, iTween.Hash("y", 50, "time", 0.5f, "easetype", "easeInOutBack", "islocal", true));
    }
    #endregion
    #region  移动 
    private void Move()
    {
        // Step 0: places the arrow pointer and the hint; Update finishes the step.
        BAPointer.transform.position = new Vector3(0.5f, -0.5f, 0);
        if (null == Player)
        {
            Player = GameObject.Find("Player_" + Manager.Player.ID);
        }
        BubbleLabel.text = "按住屏幕一侧进行移动到达箭头所指处!";
        iTween.MoveTo(Click, iTween.Hash("position", new Vector3(370, 200, -2), "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
        Bubble.transform.localPosition = new Vector3(300, 320, 0);
        UIImg.enabled = true;

        UISelect.transform.localScale = new Vector3(80, 100, 0);
        UISelect.transform.localPosition = new Vector3(360, 248, 0);

        isMove = true;
    }


    /// <summary>
    /// Returns the hand and bubble to this object, undoing the reparenting done in Angle, and parks
    /// them and the arrow pointer at x -1000.
    /// </summary>
    public void Reset()
    {
        Click.transform.parent = this.transform;
        Bubble.transform.parent = this.transform;
        BAPointer.transform.localPosition = new Vector3(-1000, 0, 0);
        Click.transform.localPosition = new Vector3(-1000, 0, 0);
        Bubble.transform.localPosition = new Vector3(-1000, 0, 0);
    }
    #endregion

    /// <summary>
    /// Replaces the resource's MonsterController with a TutorialsMonsterController tagged with the
    /// current Index, which OnTriggerEnter compares with this controller's Index.
    /// </summary>
    GameObject Monster(Vector3 v3)
    {
        GameObject go = Instantiate(Resources.Load("Monster")) as GameObject;
        MonsterController mc = go.GetComponent<MonsterController>();
        Destroy(mc);
        go.transform.position = v3;
        TutorialsMonsterController tmonster = go.AddComponent<TutorialsMonsterController>();
        tmonster.Index = Index;
        return go;
    }
    public GameObject _tagPlayer;



    /// <summary>
    /// true grows Finish to full scale over 0.3 s; false flattens its x scale to 0 at once.
    /// </summary>
    void GameFinish(bool flag)
    {
        if (flag)
        {
            TweenScale.Begin(Finish, 0.3f, new Vector3(1, 1, 1));
        }
        else
        {
            Finish.transform.localScale = new Vector3(0, 1, 1);
        }

    }
    /// <summary>
    /// At Index 2, 3 or 4, stops the MoveClick loop and parks the hints; at any other Index it does
    /// nothing.
    /// </summary>
    public void GetClick()
    {
        if (Index == 3 || Index == 2 || Index == 4)
        {
            isMoveClick = false;
            Reset();
        }
    }
    bool isShow = false;
    void Update()
    {


        if (isMove)
        {
            // Step 0 ends once the player passes x 0: Index goes to 1, the collider is enabled
            // again and the next message slides in.
            if (Player.transform.position.x > 0)
            {
                UIImg.enabled = false;

                UISelect.enabled = false;
                isMove = false;
                Index++;
                Reset();
                Box.enabled = true;
                GameFinish(true);
                MessageLabel.text = "前方出现维京强盗，尝试用Fire攻击它!";
                iTween.MoveTo(Message, iTween.Hash("y", 50, "time", 0.5f, "easetype", "easeInOutBack", "islocal", true));


            }
        }
        if (isDarg)
        {
            // The drag control's local position goes through the UI camera's viewport and back.
            // Then x and y are rounded to whole units and z is set to 0 for UISelect.
            Vector3 pos = uiCamera.WorldToViewportPoint(Drag.transform.localPosition);
            pos = uiCamera.ViewportToWorldPoint(pos);
            pos.x = Mathf.RoundToInt(pos.x);
            pos.y = Mathf.RoundToInt(pos.y);

            UISelect.transform.parent = Drag.transform.parent;
            pos.z = 0;
            UISelect.transform.localPosition = pos;
        }
        // Destroyed objects compare equal to null in Unity, so this fires once both shot-step
        // monsters are gone. isShot is cleared first so that FinishShot starts only once.
        if (isShot && null == Monster1 && null == Monster3)
        {
            isShot = false;
            StartCoroutine(FinishShot());
        }

    }
}
