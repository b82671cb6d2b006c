using System;
using UnityEngine;

public class OfflineReward : MonoBehaviour
{
    private static OfflineReward instance;
    public static OfflineReward Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    // Seconds since the time saved on the last quit or pause, 0 when none was saved.
    public int OfflineTime_Seconds()
    {
        string stamp = PlayerPrefs.GetString("offlineTime", "");
        if (stamp == "")
        {
            return 0;
        }
        return Math.Max(0, (int)(DateTime.Now - TimeStamps.StampToDateTime(stamp)).TotalSeconds);
    }

    void SaveTime()
    {
        PlayerPrefs.SetString("offlineTime", TimeStamps.DateTimeToStamp(DateTime.Now));
    }

    private void OnApplicationQuit()
    {
        SaveTime();
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            SaveTime();
        }
    }
}
