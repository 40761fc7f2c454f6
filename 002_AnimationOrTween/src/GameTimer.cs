/*
 * A singleton component that runs two countdowns, double experience and extra mobility, plus the
 * energy regeneration clock. Each countdown starts with its Begin call. A coroutine then waits one
 * second, takes one second off the remaining span, raises the change event and restarts itself,
 * until its flag is cleared or time runs out; then it raises the end event. Energy regains one
 * point per five-minute slot: CheckFirstAdd sets nextTime from the static yesterday timestamp,
 * CheckNext and AddEnergy credit the elapsed slots up to maxEnergy, and OnTimeChange counts
 * timeLeft down by one second per call. The energy value itself is stored in
 * Manager.Player.Energy.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameTimer : MonoBehaviour {

    public TimeSpan DoubleExpTimeRemain;
    public TimeSpan ExtraMobilityTimeRemain;

    private bool isDoubleExpTimerRun;
    private bool isExtraMobilityTimeRemainRun;

    public bool IsDoubleExpTimerRun
    {
        get { return isDoubleExpTimerRun; }
    }

    public bool IsExtraMoblityTimeRemainRun
    {
        get { return isExtraMobilityTimeRemainRun; }
    }

    public static event EventHandler onExpTimeChange;
    public static event EventHandler onExpTimeEnd;

    public static event EventHandler onExpTimeBegin;

    public static event EventHandler onMobilityTimeChange;
    public static event EventHandler onMobilityTimeEnd;
    public static event EventHandler onMobilityTimeBegin;


    public static GameTimer mInstance;
    private TimeSpan timeInterval;
    private TimeSpan deltaTime;
    public static DateTime yesterday;
    public static TimeSpan timeLeft;
    private DateTime nextTime;

    public int maxEnergy = 100;

    /// <summary>
    /// Negative values are clamped to zero, but there is no upper clamp here. Each set refreshes
    /// the energy display when its controller exists.
    /// </summary>
    public int currentEnergy
    {
        get
        {
            return Manager.Player.Energy;
        }
        set
        {
            if (value < 0)
            {
                Manager.Player.Energy = 0;
            }
            else
            {
                Manager.Player.Energy = value;
            }
            if (EnergyController.mInstance != null)
            {
                EnergyController.mInstance.RenwEnergy(Manager.Player.Energy);
            }
        }
    }

    /// <summary>
    /// The static instance is set in Awake, so other components can reach it from their own Start.
    /// </summary>
    void Awake()
    {
        mInstance = this;
    }

    // Use this for initialization
	void Start () {
        isDoubleExpTimerRun = false;
        isExtraMobilityTimeRemainRun = false;
        // The one-second step that each coroutine tick subtracts.
        timeInterval = new TimeSpan(0, 0, 1);
        DoubleExpTimeRemain = TimeSpan.Zero;
        ExtraMobilityTimeRemain = TimeSpan.Zero;

	}

    #region 双倍经验
    public void SetDoubleExpTime(int days, int hours, int minutes, int seconds)
    {
        DoubleExpTimeRemain = new TimeSpan(days, hours, minutes, seconds);
    }

    public void SetDoubleExpTime(TimeSpan ts)
    {
        DoubleExpTimeRemain = ts;
    }

    public void AddDoubleExpTime(int hours, int minutes, int seconds)
    {
        // This can run while the countdown is active; the running coroutine uses the new total on
        // its next tick.
        DoubleExpTimeRemain = DoubleExpTimeRemain.Add(new TimeSpan(hours, minutes, seconds));
    }

    public void AddDoubleExpTime(TimeSpan ts)
    {
        DoubleExpTimeRemain = DoubleExpTimeRemain.Add(ts);
    }

    /// <summary>
    /// The flag guard stops repeated Begin calls from starting extra coroutines, which would drain
    /// time faster.
    /// </summary>
    public void BeginDoubleExpTimer()
    {
        if (!isDoubleExpTimerRun)
        {
            isDoubleExpTimerRun = true;
            if (onExpTimeBegin != null)
                onExpTimeBegin(this, new EventArgs());

            StartCoroutine(DoubleExpInterval());
        }
    }
    /// <summary>
    /// Stopping only clears the flag; the coroutine notices it after its current one-second wait
    /// and ends there.
    /// </summary>
    public void StopDoubleExpTimer()
    {
        if (onExpTimeEnd != null)
            onExpTimeEnd(this, new EventArgs());
        isDoubleExpTimerRun = false;
    }


    /// <summary>
    /// Each tick starts a new coroutine instead of looping. Example with 3s left: the ticks at 1s,
    /// 2s and 3s leave 2s, 1s and 0s and raise the change event each time; the fourth tick finds
    /// zero and calls Stop.
    /// </summary>
    IEnumerator DoubleExpInterval()
    {
        yield return new WaitForSeconds(1f);
        if (isDoubleExpTimerRun && DoubleExpTimeRemain > TimeSpan.Zero)
        {
            DoubleExpTimeRemain = DoubleExpTimeRemain.Subtract(timeInterval);

            if (onExpTimeChange != null)
                onExpTimeChange(this, new EventArgs());

            StartCoroutine(DoubleExpInterval());
        }
        else
        {
            StopDoubleExpTimer();
        }
    }
    #endregion



    #region 加急行动力
    public void StopExtraMobilityTimer()
    {
        if (onMobilityTimeEnd != null)
            onMobilityTimeEnd(this, new EventArgs());
        isExtraMobilityTimeRemainRun = false;
    }

    public void SetExtraMobilityTime(int hours, int minutes, int seconds)
    {
        ExtraMobilityTimeRemain = new TimeSpan(hours, minutes, seconds);
    }

    public void SetExtraMobilityTime(TimeSpan ts)
    {
        ExtraMobilityTimeRemain = ts;
    }

    public void BeginExtraMobilityTimer()
    {
        if (!isExtraMobilityTimeRemainRun)
        {
            isExtraMobilityTimeRemainRun = true;
            if (onMobilityTimeBegin != null)
                onMobilityTimeBegin(this, new EventArgs());

            StartCoroutine(ExtraMobilityInterval());
        }
    }
    /// <summary>
    /// Works the same way as the double-experience tick, using the mobility fields and events.
    /// </summary>
    IEnumerator ExtraMobilityInterval()
    {
        yield return new WaitForSeconds(1f);
        if (isExtraMobilityTimeRemainRun && ExtraMobilityTimeRemain > TimeSpan.Zero)
        {
            ExtraMobilityTimeRemain = ExtraMobilityTimeRemain.Subtract(timeInterval);

            if (onMobilityTimeChange != null)
                onMobilityTimeChange(this, new EventArgs());

            StartCoroutine(ExtraMobilityInterval());
        }
        else
        {
            StopExtraMobilityTimer();
        }
    }
    #endregion

    #region Energy
    public void CheckFirstAdd()
    {
        // Example: yesterday is 10:07:30 and now is 10:20:30. restMinute = 5 - 7%5 = 3, so
        // nextTime = 10:07:00 + 13m + 3m = 10:23:00 and timeLeft is 2m30s.
        deltaTime = DateTime.Now - yesterday;
        int restMinute = 5 - yesterday.Minute % 5;
        nextTime = new DateTime(yesterday.Year, yesterday.Month, yesterday.Day, yesterday.Hour, yesterday.Minute, 0) + deltaTime + new TimeSpan(0, restMinute, 0);
        timeLeft = nextTime - DateTime.Now;

    }

    public void AddEnergy()
    {
        TimeSpan tempTime = DateTime.Now - nextTime;
        // Counts the five-minute slots since nextTime (288 per day, 12 per hour, minutes/5), plus
        // one for nextTime itself. Example: 12 minutes late gives 2 + 1 = 3.
        int value = tempTime.Days * 288 + tempTime.Hours * 12 + tempTime.Minutes / 5+1;
        int diffTime = 0;
        // If adding the slots would reach maxEnergy, only the gap is credited. Example: energy 98,
        // max 100, value 3 gives diffTime 2.
        if (currentEnergy + 1 * value >= maxEnergy)
        {
            diffTime = Mathf.CeilToInt((maxEnergy - currentEnergy) / 1f);
        }
        else
        {
            diffTime = value;

        }
        // Energy already above max makes the gap negative; clamping to zero keeps nextTime from
        // moving backwards.
        if (diffTime < 0)
        {
            diffTime = 0;
        }

        // nextTime moves ahead five minutes for each point credited, with milliseconds dropped,
        // and the countdown restarts at a full five minutes.
        nextTime = new DateTime(nextTime.Year, nextTime.Month, nextTime.Day, nextTime.Hour, nextTime.Minute, nextTime.Second) + new TimeSpan(0, diffTime * 5, 0);
        timeLeft = new TimeSpan(0, 5, 0);
        timeLeft = new TimeSpan(timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);

        currentEnergy = currentEnergy + diffTime * 1;
    }


    public void CheckNext()
    {
        // Points are credited only once now is past nextTime; otherwise value stays 0 and only
        // timeLeft is recomputed.
        var tempTime = DateTime.Now - nextTime;
        int value = 0;
        if (tempTime > TimeSpan.Zero)
        {
            value = tempTime.Days * 288 + tempTime.Hours * 12 + tempTime.Minutes / 5+1;
        }
        print(value + "-------------------c----");
        int diffTime = 0;
        if (currentEnergy + 1 * value >= maxEnergy)
        {
            diffTime = Mathf.CeilToInt((maxEnergy - currentEnergy) / 1f);
        }
        else
        {
            diffTime = value;

        }
        if (diffTime < 0)
        {
            diffTime = 0;
        }
        print(diffTime + "-------------------fc----");
        if (diffTime > 0)
        {
            print(nextTime + "--******************--------");
            nextTime = new DateTime(nextTime.Year, nextTime.Month, nextTime.Day, nextTime.Hour, nextTime.Minute, nextTime.Second) + new TimeSpan(0, diffTime * 5, 0);
            timeLeft = nextTime - DateTime.Now;
            print(nextTime + "+++" + DateTime.Now + "++++" + timeLeft);
            // Rebuilding from Hours, Minutes and Seconds drops days and milliseconds from the
            // display span.
            timeLeft = new TimeSpan(timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
            currentEnergy = currentEnergy + diffTime * 1;
        }
        else
        {
            timeLeft = nextTime - DateTime.Now;
            timeLeft = new TimeSpan(timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
        }

    }

    public bool CheckCanFB(int difficulty)
    {
        int levelCost = CheckFBCost(difficulty);
        return currentEnergy >= levelCost ? true : false;
    }

    public int CheckFBCost(int difficulty)
    {
        // Difficulty 1 costs 10, 2 costs 15 and 3 costs 20; any other value falls back to 10.
        int levelCost = 10;
        switch (difficulty)
        {
            case 1:
                levelCost = 10;
                break;
            case 2:
                levelCost = 15;
                break;
            case 3:
                levelCost = 20;
                break;
            default:
                break;
        }

        return levelCost;
    }

    public void OnTimeChange()
    {
        if (currentEnergy < maxEnergy)
        {
            // timeLeft is cut to whole seconds before one second is taken off. At zero or below,
            // AddEnergy credits points and resets it to five minutes.
            timeLeft = new TimeSpan(timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds) - new TimeSpan(0, 0, 1);
            if (timeLeft <= TimeSpan.Zero)
            {
                AddEnergy();


            }
        }
        else
        {
            // At full energy the countdown stops advancing and the display's timer is turned off.
            if (EnergyController.mInstance)
              EnergyController.mInstance.DisableTime();
        }
    }
    #endregion
}
