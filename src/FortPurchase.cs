/*
 * Handles the three purchase buttons of one shop entry for the fort level in FortLevel. Each
 * button refuses when the platform is full and shows the full tip. Otherwise the gold button
 * places the fort, counts the buy, charges the current gold price and recalculates it. The star
 * button charges the star price. The ad button places the fort only after a rewarded ad finishes.
 * Each purchase then refreshes the shop.
 */
using UnityEngine;
using UnityEngine.UI;

// On the shop entry prefab. Clones get fresh onClick events, so the entry wires its own buttons.
public class FortPurchase : MonoBehaviour
{
    [HideInInspector]
    public int FortLevel;

    void Awake()
    {
        transform.Find("button").GetComponent<Button>().onClick.AddListener(OnGoldBtn);
        transform.Find("StarBtn").GetComponent<Button>().onClick.AddListener(OnStarBtn);
        transform.Find("AdBtn").GetComponent<Button>().onClick.AddListener(OnAdBtn);
    }

    bool Full()
    {
        if (Plantform.Instance.CheckFullFort())
        {
            TipPop.Instance.ShowFull();
            return true;
        }
        return false;
    }

    static void Generate(int level)
    {
        FortGenerate.Instance.GenerateFort(Plantform.Instance.forts[level - 1].gameObject);
    }

    // Prices, buy counts and forts share the index level - 1, as ShopManager.AddFort shows them.
    void OnGoldBtn()
    {
        if (Full())
        {
            return;
        }
        int index = FortLevel - 1;
        Generate(FortLevel);
        // The key is buyTimes plus the index, so buyTimes4 counts the gold purchases of the level
        // 5 fort.
        PlayerPrefs.SetInt("buyTimes" + index, PlayerPrefs.GetInt("buyTimes" + index, 0) + 1);
        Gold.Instance.UseGold(ShopManager.Instance.fortCurPrice[index]);
        ShopManager.Instance.updateFortCurPrice(index);
        ShopManager.Instance.UpdateShop();
    }

    void OnStarBtn()
    {
        if (Full())
        {
            return;
        }
        int price = ShopManager.Instance.fortStarPrice[FortLevel - 1];
        Generate(FortLevel);
        Diamond.Instance.UseDiamond(price);
        ShopManager.Instance.UpdateShop();
    }

    void OnAdBtn()
    {
        if (Full())
        {
            return;
        }
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3f);
            return;
        }
        // level is copied so that the reward handler places the fort chosen at press time, even if
        // FortLevel changes before the ad ends.
        int level = FortLevel;
        TTADManager.Instance.Ad_Show_Event("FreeBuy");
        TTADManager.Instance.Ad_Button_Click("FreeBuy");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        TTADManager.Instance.RewardFinish += () => {
            TTADManager.Instance.Ad_View("FreeBuy");
            Generate(level);
            PlayerPrefs.SetInt("FreeBuyRandom", 0); // the random free offer is used up
            ShopManager.Instance.UpdateShop();
        };
    }
}
