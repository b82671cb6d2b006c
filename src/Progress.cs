using System;
using UnityEngine;
using UnityEngine.UI;

public class Progress : MonoBehaviour
{
    public GameObject guide;
    public Button upButton;
    public Button downButton;
    public GameObject upgradePop;
    public GameObject downgradePop;
    public GameObject downgradeTip;//降级提示

    private static Progress instance;
    public static Progress Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    // 平台上所有炮台的战力（攻击 x 攻速），加上段位加成
    public float GetCurPower()
    {
        float power = 0;
        foreach (Transform fort in Plantform.Instance.plantforms_go)
        {
            if (fort != null)
            {
                int lv = fort.Find("RealTank").GetComponent<ShootBall>().fortLv;
                power += ShopManager.Instance.fortAtk[lv - 1] * ShopManager.Instance.fortRate[lv - 1];
            }
        }
        return power * (1 + PlayerPrefs.GetFloat("rankAddition_ATK", 0) / 100);
    }

    public float GetNextPower()
    {
        float[] leagues = League.Instance.leagues;
        return leagues[Math.Min(PlayerPrefs.GetInt("league", 0) + 1, leagues.Length - 1)];
    }

    public bool GetFull()
    {
        return GetCurPower() >= GetNextPower();
    }

    // 升级段位
    public void OnSureBtn()
    {
        int league = PlayerPrefs.GetInt("league", 0) + 1;
        PlayerPrefs.SetInt("league", league);
        PlayerPrefs.SetFloat("rankAddition_ATK", Percent(ShopManager.Instance.upAddition[league] - 1));
        TTADManager.Instance.Update_Level_Rank(league);
    }

    // 降级段位，商店打折
    public void OnDowngradeBtn()
    {
        int league = PlayerPrefs.GetInt("league", 0) - 1;
        int downLv = Math.Min(PlayerPrefs.GetInt("downLevel", 1) + 1, 10);
        PlayerPrefs.SetInt("league", league);
        PlayerPrefs.SetInt("downLevel", downLv);
        PlayerPrefs.SetFloat("rankAddition_DISCOUNT", Percent(1 - ShopManager.Instance.downAddition[downLv - 1]));
        TTADManager.Instance.Downgrade_Level_Rank(league);
        upButton.interactable = true;
        ShopManager.Instance.UpdateShop();
        if (!ShopManager.Instance.shopping)
        {
            ShopManager.Instance.ClearFort();
        }
    }

    float Percent(float f)
    {
        return (float)Math.Round(f * 100, 2);
    }

    // 砖块冲破防线：清屏，停止警报
    public void AllScreenKill(bool showTip)
    {
        foreach (GameObject brick in GameObject.FindGameObjectsWithTag("Brick"))
        {
            Destroy(brick);
        }
        Alarm.Instance.StopAlarm();
        if (showTip)
        {
            downgradeTip.SetActive(true);
        }
    }

    public void HideDowngradeTip()
    {
        downgradeTip.SetActive(false);
    }
}
