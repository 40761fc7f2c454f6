/*
 * Runs a character-creation screen. Picking male or female sets the gender and tweens the two
 * figures, and a button fills the name box with a random letter followed by five digits. Submit
 * checks the name and collects the request fields in the shared Hashtable t, and PostCreateNewRole
 * sends them. The server callback then either starts the next step through DelayLoadScene or
 * restores the screen so the user can retry.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System;
public class CreateNewRoleController : MonoBehaviour {

    public GameObject male;
    public GameObject female;
    public GameObject submit;
    public UIInput input;

    public GameObject effect_Male;
    public GameObject effect_Female;
    public UIButtonSound btn_RandomName;
    public GameObject collider;

    /// <summary>
    /// Holds the request parameters from the submit handler until PostCreateNewRole sends them. The
    /// handled outcomes clear it because Hashtable.Add throws when a key is already present.
    /// </summary>
    Hashtable t = new Hashtable();
    /// <summary>
    /// Set to 1 by ClickMale and to 0 by ClickFemale, and sent as G.
    /// </summary>
    int gender = 1;

    string[] charArr = new string[] 
    {"A","B","C","D","E","F","G","H","I","J","K","L","M","N","O","P","Q","R","S","T","U","V","W","X","Y","Z"};

    void Start()
    {
		BackgroundController.HideBackground();

        effect_Male.SetActive(true);
        effect_Female.SetActive(false);
        // Male is the starting choice, so gender starts as 1 with the male layout.
        ClickMale();

        UIEventListener.Get(btn_RandomName.gameObject).onClick += (obj) =>
        {
            // Random.Range with int bounds excludes the upper bound. D5 pads to five digits, so
            // index 3 and number 42 give D00042.
            string firstName = charArr[UnityEngine.Random.Range(0, 25)];
            string secondName = UnityEngine.Random.Range(0, 99999).ToString("D5");

            string trueName = firstName + secondName;

            input.text = trueName;
        };

        // These handlers use = rather than +=, so they replace any handler already on these
        // objects.
        UIEventListener.Get(male).onClick = (obj) =>
        {
            ClickMale();
        };

        UIEventListener.Get(female).onClick = (obj) =>
        {
            ClickFemale();
        };


        UIEventListener.Get(submit).onClick = (obj) =>
        {
            // The collider goes on and submit goes off for the request, and both rejection
            // branches below undo this.
            collider.SetActive(true);
            GameButton.Disable(submit.GetComponent<UIButtonSound>());

            if (input.text.Length > 0)
            {
				if (Manager.FilterManager.ContainIllegalString (Regex.Escape (input.text)))
				{
					TextTip.mInstance.Show("非法字符!");
					t.Clear();
					GameButton.Enable(submit.GetComponent<UIButtonSound>());
					collider.SetActive(false);
					return;
				}

                // Adds the account under a key chosen by the build's PlayerVersion. An unlisted
                // version adds no account entry.
                switch (Manager.Player.Version)
                {
                    case PlayerVersion.Version91:
                        t.Add("A91", Manager.Player.AccountOf91);
                        break;
                    case PlayerVersion.VersionIOS:
                        t.Add("AO", Manager.Player.AccountOfOrigin);
                        break;
                    case PlayerVersion.VersionUC:
                        t.Add("AUC", Manager.Player.AccountOfUC);
                        break;
                    case PlayerVersion.VersionD:
                        t.Add("AD", Manager.Player.AccountOfDL);
                        break;
                    case PlayerVersion.VersopnPP:
                        t.Add("APP", Manager.Player.AccountOfPP);
                        break;
                    case PlayerVersion.VersionApp:
                        t.Add("AA", Manager.Player.AccountOfApp);
                        break;
                    case PlayerVersion.VersionBx:
                        t.Add("AB", Manager.Player.AccountOfBX);
                        break;
                    case PlayerVersion.VersionCMN:
                        t.Add("AC", Manager.Player.AccountOfCMN);
                        break;
                    default:
                        break;
                }

                // NN carries the typed name and G the gender picked last.
                t.Add("NN", input.text);
                t.Add("G", gender);

                PostCreateNewRole();
            }
            else
            {
                TextTip.mInstance.Show("请输入角色名称!");
                t.Clear();
                GameButton.Enable(submit.GetComponent<UIButtonSound>());
				collider.SetActive(false);
            }
        };

        WaitRota.mInstance.Hide() ;
    }

    /// <summary>
    /// Posts t to Player/CreateNewRole. The callback treats the reply -1 as a taken name and any
    /// other reply as user data to parse.
    /// </summary>
    void PostCreateNewRole()
    {
        Manager.WebServer.LoadDBCode("Player", "CreateNewRole", t, (val) =>
        {
            try
            {
                if (val != "-1")
                {
                    try
                    {
                        ServerController.AssignUserBaseInfo(val);
                    }
                    catch (Exception)
                    {
                        // A parse failure shows a tip and returns before the scene step starts.
                        TextTip.mInstance.Show("数据解析出错!");
                        return;
                    }

                    StartCoroutine(DelayLoadScene());
                    t.Clear();
                }
                else
                {
                    TextTip.mInstance.Show("用户名已经存在");
                    t.Clear();
                    collider.SetActive(false);
                    GameButton.Enable(submit.GetComponent<UIButtonSound>());
                }

            }
            catch (Exception)
            {
                // Any other exception from the callback body ends in a generic server-error tip.
                TextTip.mInstance.Show("服务器出错,请尝试重新启动游戏!");
            }
        });
    }

    /// <summary>
    /// Female layout sets gender to 0 and puts the female figure opaque at local x 0 and full
    /// scale. The male figure is dimmed to half alpha, moved to x -250 and shrunk to 0.7, all over
    /// 0.2 s.
    /// </summary>
    void ClickFemale()
    {
        gender = 0;

        female.GetComponentInChildren<UISprite>().alpha = 1;
        male.GetComponentInChildren<UISprite>().alpha = 0.5f;

        iTween.MoveTo(male, iTween.Hash("x", -250, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
        iTween.MoveTo(female, iTween.Hash("x", 0, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));

        iTween.ScaleTo(female, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
        iTween.ScaleTo(male, iTween.Hash("scale", new Vector3(0.7f, 0.7f, 0.7f), "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));

        effect_Male.SetActive(false);
        effect_Female.SetActive(true);
    }

    /// <summary>
    /// Mirrors ClickFemale: the male figure goes to x 20 at full scale, and the female is dimmed
    /// and sent to x 250.
    /// </summary>
    void ClickMale()
    {
        gender = 1;

        female.GetComponentInChildren<UISprite>().alpha = 0.5f;
        male.GetComponentInChildren<UISprite>().alpha = 1;

        iTween.MoveTo(female, iTween.Hash("x", 250, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
        iTween.MoveTo(male, iTween.Hash("x", 20, "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));

        iTween.ScaleTo(male, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));
        iTween.ScaleTo(female, iTween.Hash("scale", new Vector3(0.7f, 0.7f, 0.7f), "time", 0.2f, "easetype", iTween.EaseType.linear, "islocal", true));

        effect_Male.SetActive(true);
        effect_Female.SetActive(false);
    }
    
    IEnumerator DelayLoadScene()
    {
        // A zero-second wait still suspends the coroutine, so the rest runs on a later frame,
        // after the callback has returned.
        yield return new WaitForSeconds(0f);

        // The index is parsed only when Tutorials is non-null. A value of 0 starts the tutorial
        // instead of loading MainScene.
        if (Manager.Tutorials != null && int.Parse(Manager.Player.TutoroalIndex) == 0)
        {
            Manager.Tutorials.ServerStart();
        }
        else
        {
            Application.LoadLevelAsync("MainScene");
            WaitRota.mInstance.Show();
        }
    }
}
