/*
 * On every Awake, passes the app id, channel and name to TTT.TTInit, calls startFetchADTestConf,
 * and sets seven guide flags in PlayerPrefs to 1, overwriting whatever was stored.
 */
using UnityEngine;

public class TTManager : MonoBehaviour
{
    private string appid = "YOUR_TT_APP_ID";
    private string channel = "App Store";
    private string appname = "IdleFort";

    void Awake()
    {
        TTT.TTInit(appid, channel, appname);
        TTT.startFetchADTestConf();

        PlayerPrefs.SetInt("SpeedGuide", 1);
        PlayerPrefs.SetInt("ChallengeGuide", 1);
        PlayerPrefs.SetInt("ChallengeTwoGuide", 1);
        PlayerPrefs.SetInt("AimGuide", 1);
        PlayerPrefs.SetInt("AutoMergeGuide", 1);
        PlayerPrefs.SetInt("LeagueGuide", 1);
        PlayerPrefs.SetInt("LeagueClickGuide", 1);
    }
}
