/*
 * Singleton that starts the ad and logging bridges and coordinates rewarded ads. Callers first
 * check couldShow, which is set when the bridge reports a loaded reward ad. They then call
 * CheckRewardEvent, subscribe to RewardFinish and CheckButton, and call AutoShowReward. When the
 * ad closes, RewardFinish fires once and is cleared, CheckButton runs, and couldShow is recomputed
 * from the bridge. The remaining methods build "event&key|value" strings and send them through
 * YomobGame.MarkPoint.
 */
using UnityEngine;
using Together;

public class TTADManager : MonoBehaviour
{
    private static TTADManager instance;
    private string appID = "YOUR_TGSDK_APP_ID";

    public static TTADManager Instance
    {
        get { return instance; }
    }

    [HideInInspector]
    public bool couldShow;

    void Awake()
    {
        instance = this;

        // Init must come first, because it creates the component whose Awake sets
        // YomobGame.Instance, which the next calls use.
        YomobGame.Init();

        //关闭调试
        YomobGame.SetDebug(false);
        //初始化日志
        YomobGame.Instance.initLog("idlefort_android", "bytedance", "YOUR_LOG_ID");
        //初始化广告
        YomobGame.Instance.initAd("YOUR_AD_APP_ID", "我不是塔防-安卓", "YOUR_REWARD_SLOT_ID");
        // Marks an ad as available; AutoShowReward clears the flag when an ad is shown.
        YomobGame.OnRewardLoadedCallBack = (string msg) => {
            couldShow = true;
        };

        TGSDK.SetDebugModel(false);
        TGSDK.Initialize(appID);

    }

    public delegate void RewardFinishDe();
    public event RewardFinishDe RewardFinish;//监听

    public delegate void CheckButtonDe();
    public event CheckButtonDe CheckButton;

    /// <summary>
    /// RewardFinish is cleared after firing so each reward is granted once, while CheckButton stays
    /// subscribed.
    /// </summary>
    public void ExRewardFinish()
    {
        if (RewardFinish != null)
        {
            RewardFinish();
            RewardFinish = null;
        }
        if (CheckButton != null)
        {
            CheckButton();
        }
    }

    /// <summary>
    /// Drops every earlier subscriber so handlers from a previous ad request do not run for the
    /// next one.
    /// </summary>
    public void CheckRewardEvent()
    {
        if (RewardFinish != null)
        {
            RewardFinish = null;
        }
        if (CheckButton != null)
        {
            CheckButton = null;
        }
    }

    public void AutoShowReward()
    {
        // couldShow drops to false immediately, so callers that check it see no ad until the close
        // or load callback sets it again.
        YomobGame.Instance.ShowAd(YomobGame.VIDEO);
        couldShow = false;
        // Assigning here replaces any earlier close callback. Reward handlers run on every close,
        // and the message is not examined.
        YomobGame.OnAdCloseCallback = (string msg) =>
        {
            Debug.Log("rewardVideoAd close");
            instance.ExRewardFinish();
            couldShow = YomobGame.IsReady(YomobGame.VIDEO);
        };
    }

    #region 埋点

    public void Ad_Show_Event(string ad_position) {
        // These static callbacks are overwritten on each call, so show results are tagged with the
        // most recent ad position.
        YomobGame.OnAdShowCallback = (string msg) =>
        {
            YomobGame.MarkPoint("ad_show&ad_position|" + ad_position + "&is_success|yes");
        };
        YomobGame.OnAdFailedCallback = (string msg) =>
         {
             YomobGame.MarkPoint("ad_show&ad_position|" + ad_position + "&is_success|no");
         };
    }

    /// <summary>
    /// 广告按钮点击时上报
    /// </summary>
    /// <param name="ad_position">广告位置</param>
    public void Ad_Button_Click(string ad_position)
    {
        YomobGame.MarkPoint("ad_button_click&ad_position|" + ad_position);
    }

    /// <summary>
    /// 广告观看完成
    /// </summary>
    /// <param name="ad_position">广告位置</param>
    public void Ad_View(string ad_position)
    {
        YomobGame.MarkPoint("ad_view&ad_position|" + ad_position + "&is_completed|yes");
    }

    /// <summary>
    ///  获得钻石时上报	
    /// </summary>
    /// <param name="number">获得钻石数</param>
    /// <param name="from">获取钻石途径</param>
    public void Get_Coins(int number, string from)
    {
        // For example, Get_Coins(20, "shop") sends "get_coins&get_from|shop&coin_amount|20".
        YomobGame.MarkPoint("get_coins&get_from|" + from + "&coin_amount|" + number);
    }

    /// <summary>
    /// 更新最高等级时上报 
    /// </summary>
    /// <param name="level">最高等级</param>
    public void Update_Level(int level)
    {
        YomobGame.MarkPoint("update_maxlevel_fort&maxlevel_fort|" + level);
    }

    /// <summary>
    /// 升级段位
    /// </summary>
    public void Update_Level_Rank(int level)
    {
        YomobGame.MarkPoint("update_level_rank&level_rank|" + level);
    }

    public void Downgrade_Level_Rank(int level) {
        YomobGame.MarkPoint("downgrade_level_rank&level_rank|" + level);
    }

    public void Click_Award(string type) {
        YomobGame.MarkPoint("click_award&award_type|" + type);
    }

    /// <summary>
    /// 每日参加活动情况 	
    /// </summary>
    /// <param name="day"></param>
    /// <param name="type">1:双倍 2：正常</param>
    public void Daily_Reward(int day,string type) {
        YomobGame.MarkPoint("daily_reward&count_days|" + day.ToString() + "&is_double|" + type);
    }

    /// <summary>
    /// 消耗星星时	
    /// </summary>
    /// <param name="usefrom"></param>
    /// <param name="count"></param>
    public void Consume_Star(string usefrom,int count) {
        YomobGame.MarkPoint("consume_star&star_use_from|" + usefrom + "&star_use_amount|" + count.ToString());
    }

    /// <summary>
    /// 获得虚拟道具时	
    /// </summary>
    /// <param name="name"></param>
    public void Get_Virtual_Items(string name) {
        YomobGame.MarkPoint("get_virtual_items&item_name|" + name);
    }

    /// <summary>
    /// 任务的完成情况	
    /// </summary>
    public void Quest(string lv,string success) {
        // The success value is sent before the quest type, the reverse of the parameter order.
        YomobGame.MarkPoint("quest&is_success|" + success + "&quest_type|" + lv);
    }

    /// <summary>
    /// 玩家转盘免费次数走完之后，玩家在转盘页面点击第一个按钮时买入时
    /// </summary>
    /// <param name="currentPrice">转盘买入价格</param>
    public void FreeTurnTable(int currentPrice) {
        YomobGame.MarkPoint("turnable_free&turn_buy_price|" + currentPrice);
    }

    #endregion
}
