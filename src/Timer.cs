/*
 * Counts down the money speed-up time and formats second counts for display, reached through a
 * static instance set in Awake. The remaining seconds are saved on pause or quit. At start,
 * offline time is subtracted and the countdown resumes. When the countdown reaches zero, the
 * TimeFinish event ends the speed-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Timer : MonoBehaviour {
    public delegate void TimeFinishDe();
    public event TimeFinishDe TimeFinish;
    
    /// <summary>
    /// Seconds of speed-up left. It is 0 when none is active.
    /// </summary>
    [HideInInspector]public int moneyTimeInt;
    
    
    IEnumerator coroutine;
    private static Timer instance;

    public static Timer Instance
    {
        get
        {
            return instance;
        }
    }
    
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // This handler is added in Start, so it runs on every finish and turns off ShootShop's
        // speed-up.
        TimeFinish += () =>
        {
            ShootShop.Instance.speedUp = false;
            moneyTimeInt = 0;
        };
        var offTime = OfflineReward.Instance.OfflineTime_Seconds();
        moneyTimeInt = PlayerPrefs.GetInt("moneyTimeInt", 0);
        if (moneyTimeInt != 0)
        {
            // For example, 300 saved and 100 offline resumes a 200 s speed-up. If offline time
            // covers the saved value, the key is cleared.
            if (moneyTimeInt > offTime)
            {
                moneyTimeInt -= offTime;
                ShootShop.Instance.StartSpeedUp(); 
                StartCountDown(moneyTimeInt);
            }
            else
            {
                moneyTimeInt = 0; 
                PlayerPrefs.SetInt("moneyTimeInt", 0);
            }
        }
    }

    public void StartCountDown(float time)
    {
        // Stops any earlier countdown so only one coroutine updates moneyTimeInt.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }     
        coroutine = CountDown(time);
        StartCoroutine(coroutine);
    }
    
    public string FormatTime(int totalSeconds)
    {
        var hours = totalSeconds / 3600;
        var minutes = (totalSeconds - hours * 3600) / 60;
        // For example, 3725 gives 1 hour, "02" minutes and "05" seconds, so "1:02:05". 125 gives
        // "02:05" with no hour part.
        var minutesStr = minutes < 10 ? "0" + minutes : minutes.ToString();
        var seconds = totalSeconds - hours * 3600 - minutes * 60;
        var secondsStr = seconds < 10 ?  "0" + seconds : seconds.ToString();
        if (hours > 0)
        {
            return string.Format("{0}:{1}:{2}", hours, minutesStr, secondsStr);
        }
        else
        {
            return string.Format("{0}:{1}", minutesStr, secondsStr);
        }
    }
        
    IEnumerator CountDown(float time)
    {
        while (time > 0)
        {
            // The value is decremented before each wait. For example, 3 shows 2, 1, 0 over three
            // real seconds, then TimeFinish fires. Realtime waits keep it running while paused.
            time--;
            moneyTimeInt = (int) time;
            yield return new WaitForSecondsRealtime(1f);
        }

        if (TimeFinish != null)
            TimeFinish();
    }

    private void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("moneyTimeInt", moneyTimeInt);
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            PlayerPrefs.SetInt("moneyTimeInt", moneyTimeInt);
        }
    }
}
