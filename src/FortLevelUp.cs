/*
 * Drives the upgrade offer popup. OpenPop stores type and shows the sprite and name at index level
 * - 1 + type, so level 3 with type 2 shows the fifth fort. The ad button plays a rewarded ad; on
 * reward it passes type to AdFinishQuick and closes. The back button fires AdBackQuick instead.
 * Close clears both events, so callers subscribe again for each opening.
 */
using UnityEngine;
using UnityEngine.UI;

// Offer after a quick buy: watch an ad for the fort `type` levels higher, or take the normal one.
public class FortLevelUp : MonoBehaviour
{
    public GameObject pop;
    public Image fortImage;
    public Text fortName;
    int type;

    public delegate void AdFinishQuickDe(int type);
    public event AdFinishQuickDe AdFinishQuick;

    public delegate void AdBackQuickDe();
    public event AdBackQuickDe AdBackQuick;

    private static FortLevelUp instance;
    public static FortLevelUp Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    public void OpenPop(int level, int type)
    {
        this.type = type;
        fortImage.sprite = ShopManager.Instance.fortSprite[level - 1 + type];
        fortName.text = ShopManager.Instance.fortName[level - 1 + type];
        pop.SetActive(true);
    }

    public void OnAdBtn()
    {
        if (!TTADManager.Instance.couldShow)
        {
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3f);
            return;
        }

        // The game is paused while the ad plays; the reward handler sets the time scale back to 1.
        Time.timeScale = 0;
        TTADManager.Instance.Ad_Show_Event("FortLevelUp");
        TTADManager.Instance.Ad_Button_Click("FortLevelUp");
        TTADManager.Instance.AutoShowReward();
        TTADManager.Instance.CheckRewardEvent();
        TTADManager.Instance.RewardFinish += () => {
            TTADManager.Instance.Ad_View("FortLevelUp");
            Time.timeScale = 1;
            if (AdFinishQuick != null)
            {
                AdFinishQuick(type);
            }
            Close();
        };
    }

    public void OnBackBtn()
    {
        if (AdBackQuick != null)
        {
            AdBackQuick();
        }
        Close();
    }

    void Close()
    {
        AdFinishQuick = null;
        AdBackQuick = null;
        pop.SetActive(false);
    }
}
