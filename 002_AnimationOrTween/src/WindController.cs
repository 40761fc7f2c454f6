/*
 * Shows the current and previous wind as a sprite plus a number, and rolls new wind each big turn.
 * Each property stores an integer, turns its sprite 180 degrees about Y when the value is
 * positive, and shows the absolute value in its label. On a big-turn change, the master client
 * picks a value and passes it to GameManager.NoticeWind. Game over hides all four widgets.
 */
using UnityEngine;

public class WindController : MonoBehaviour
{

    public UISprite sprite_windCurrent;
    public UISprite sprite_windLast;
    public UILabel label_wind;
    public UILabel label_windlast;
    
    private int _curren_wind;
    private int _last_wind;
    public int current_wind {
        get { return _curren_wind; }
        set {
            _curren_wind=value;
            // Zero and negative values both keep the sprite unrotated. For example, -3 shows "3"
            // unflipped.
            if(current_wind>0)
            {
                sprite_windCurrent.transform.localEulerAngles=new Vector3(0,180,0);
            }else
            {
                sprite_windCurrent.transform.localEulerAngles=new Vector3(0,0,0);
            }
            label_wind.text = Mathf.Abs(current_wind) + string.Empty;
        }
    }

    public int last_wind
    {
        get { return _last_wind; }
        set {
            _last_wind = value;
            if (_last_wind > 0)
            {
                sprite_windLast.transform.localEulerAngles = new Vector3(0, 180, 0);
            } else
            {
                sprite_windLast.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            label_windlast.text = Mathf.Abs(last_wind) + string.Empty;
        }
    }

    public static WindController mInstance;
	void Awake () {
        mInstance = this;
	}

    void Start()
    {
        // Events are subscribed only if GameManager exists by Start. Otherwise this object never
        // reacts to turns or game over.
        if (GameManager.mInstance != null)
        {
            GameManager.mInstance.GetComponent<GameManager>().onBigTurnChange += OnBigTurnChange;
            GameManager.mInstance.onGameOver += OnGameOver;
        }
    }
    void OnGameOver(bool isGameOver)
    {
        sprite_windCurrent.enabled = false;
        sprite_windLast.enabled = false;
        label_wind.enabled = false;
        label_windlast.enabled = false;
    }
	void OnBigTurnChange (int _turn) {
        GetCurrentWind();
	}

    /// <summary>
    /// 获取当前风。仅主机执行
    /// </summary>
    public void GetCurrentWind()
    {
        if (PhotonNetwork.isMasterClient)
        {
            // The integer Range excludes its upper bound, so the wind is -5 through 5.
            int _thiswind = UnityEngine.Random.Range(-5, 6);
            GameManager.mInstance.NoticeWind(_thiswind);
        }
    }
}
