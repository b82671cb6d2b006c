/*
 * Keeps the fort catalogue: base and current gold prices, star prices, rate and attack tables,
 * names and star costs. It also builds the shop list of fort entries under fortParent. Awake runs
 * StartInit at once, so the arrays exist before ShootShop reads fortCurPrice, fortSprite,
 * GetFortPrice and updateFortCurPrice. InitShop picks each entry's kind (locked, star, gold or ad)
 * from maxFortLv and the free-buy flags. CheckBtn re-evaluates the gold and star buttons against
 * the player's balance. State is shared with ShootShop through PlayerPrefs keys for buy counts,
 * downLevel, maxFortLv, the free-buy flags, gold and stars.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class ShopManager : MonoBehaviour
{
    public GameObject fort;//商店炮台信息预制体
    public Transform fortParent;//购物炮台信息UI父物体
    /// <summary>
    /// Taken from fortSprite.Length; the price arrays hold one extra slot at index 0.
    /// </summary>
    private int fortNumber;//炮台种类数

    [HideInInspector]
    public float[] fortInitPrice;//各炮台的基础价格（没有通过改变每次加几个得出的加速倍数的价格，这个价格是方便计算的而凭空想出来的极大值，请不要作为参考）

    [HideInInspector]
    public float[] fortCurPrice; //各炮台的当前价格

    [HideInInspector]
    public int[] fortStarPrice;//各炮台的钻石价格

    [HideInInspector]
    public string[] fortName;//炮台名称

    public Sprite[] fortSprite;//炮台顶部素材

    public Sprite defaultSprite;

    [HideInInspector]
    public float[] fortRate;//炮台速度

    [HideInInspector]
    public float[] fortAtk;//炮台攻击

    [HideInInspector]
    public List<Transform> goldFortBtn;//购物金币按钮集合

    [HideInInspector]
    public List<Transform> starFortBtn;//购物钻石按钮集合

    [HideInInspector]
    public int[] boxLv;//刷新的自建等级

    [HideInInspector]
    public bool shopping;//是否在商店界面

    [HideInInspector]
    public int[] starConsume;//钻石消耗

    [HideInInspector]
    public float[] downAddition;//降级加成

    [HideInInspector]
    public float[] upAddition;//升级加成

    private static ShopManager instance;

    public static ShopManager Instance { get => instance; }

    /// <summary>
    /// FreeBuyTime, reached from StartInit, uses ShootShop.Instance, so ShootShop's Awake has to
    /// run first.
    /// </summary>
    void Awake()
    {
        instance = this;
        StartInit();
    }

    private void StartInit()
    {
        // Order matters: InitFortPrice reads downAddition, and the price arrays are sized from
        // fortNumber.
        InitAddition();             // 求降级及升级超渠带来的加倍
        fortNumber = fortSprite.Length;
        InitFortBasePrice();
        InitFortPrice();            // 初始化炮台价格
        InitFortStarPrice();        // 初始化钻石价格（LV5的钻石消耗）
        InitFortRateAtk();
        InitFortName();
        InitBoxLevel();             // 初始化炮台自建等级
        FreeBuyTime();              // 免广告买炮台时间
        InitStarConsume();          // 钻石消耗
    }

    // 刷新商店面板
    public void InitShopAll()
    {
        fortNumber = fortSprite.Length;
        // Fresh lists, so CheckBtn only walks buttons from the current build.
        goldFortBtn = new List<Transform>();
        starFortBtn = new List<Transform>();
        InitFortPrice();
        InitShop();
    }

    // 刷新商店
    public void UpdateShop()
    {
        // Destroy is deferred to the end of the frame, so old entries remain under fortParent
        // beside the new ones until then.
        ClearFort();
        InitShopAll();
        ShootShop.Instance.UpdateBuyBtn();
    }

    public void InitShop()
    {
        int maxLv = PlayerPrefs.GetInt("maxFortLv", 1);                                         // 曾经达到最大的炮台等级
        int hasFreeBuy = PlayerPrefs.GetInt("FreeBuy", 0);                                      // 炮台免广告买炮台开关
        int hasFreeBuyRandom = PlayerPrefs.GetInt("FreeBuyRandom", 0);                          // 炮台随机免广告买炮台开关
        int randomLv;                                                                           // 随机免广告炮台等级              
        int tempRandomLv = PlayerPrefs.GetInt("FreeBuyRandomIndex", 0);                         // 临时保存随机的炮台等级
        // Same key that ShootShop.UpdateBuyBtn uses; here it is written only when a random free
        // entry is actually placed.
        if (tempRandomLv == 0)
        {
            randomLv = UnityEngine.Random.Range(4, 7);      // 随机4到6level
        }
        else
        {
            randomLv = tempRandomLv;
        }
        // With maxLv 8 and randomLv 5, levels 7 and 8 are locked and levels 5 and 6 cost stars.
        // Level 4 is free with FreeBuy, and level 3 is free with the random flag alone. All other
        // reached levels cost gold.
        if (maxLv >= 6) // 开启锁炮台
        {
            for (int i = 0; i < fortNumber; i++)
            {
                if (i + 1 <= maxLv)
                {
                    if (i + 1 > maxLv - 2)
                    {
                        AddFort(1, i);
                    }
                    else if (i + 1 > maxLv - 4)
                    {
                        AddFort(2, i);
                    }
                    else if (i + 1 == maxLv - 4 && hasFreeBuy == 1)
                    {
                        AddFort(4, i);
                    }
                    else if (i + 1 == maxLv - randomLv && hasFreeBuyRandom == 1 && hasFreeBuy != 1)
                    {
                        AddFort(4, i);
                        PlayerPrefs.SetInt("FreeBuyRandomIndex", randomLv);
                    }
                    else
                    {
                        AddFort(3, i);
                    }
                }
                else
                {
                    // Levels not reached yet get a blank placeholder entry.
                    Transform fortCopy = Instantiate(fort, fortParent).transform;
                    SetDefault(fortCopy);
                }
            }
        }
        else // 没开启锁炮台
        {
            // Below level 6, level 1 is sold for gold and levels 2 and 3 for stars. These three
            // are added whatever maxLv is, and later reached levels are shown locked.
            AddFort(3, 0);
            AddFort(2, 1);
            AddFort(2, 2);

            for (int i = 3; i < fortNumber; i++)
            {
                if (i + 1 <= maxLv)
                {
                    AddFort(1, i);
                }
                else
                {
                    Transform fortCopy = Instantiate(fort, fortParent).transform;
                    SetDefault(fortCopy);
                }
            }
        }
    }

    /// <summary>
    /// type 1 shows a lock, 2 a star price, 3 a gold price, and 4 a free ad button; index is the
    /// 0-based fort level.
    /// </summary>
    private void AddFort(int type, int index)
    {
        float gold = float.Parse(PlayerPrefs.GetString("Gold", "1000"));

        int star = PlayerPrefs.GetInt("star", 0);
        Transform fortCopy = Instantiate(fort, fortParent).transform;
        // Stored 1-based; CheckBtn subtracts one to get back to the price index.
        fortCopy.GetComponent<FortPurchase>().FortLevel = index + 1;
        fortCopy.Find("sprite").GetComponent<Image>().sprite = fortSprite[index];
        fortCopy.Find("name").GetComponent<Text>().text = fortName[index];
        // Both sliders use the last table entry as their maximum.
        fortCopy.Find("rate").GetComponent<Slider>().maxValue = fortRate[fortRate.Length - 1];
        fortCopy.Find("rate").GetComponent<Slider>().value = fortRate[index];
        fortCopy.Find("atk").GetComponent<Slider>().maxValue = fortAtk[fortAtk.Length - 1];
        fortCopy.Find("atk").GetComponent<Slider>().value = fortAtk[index];

        if (type == 1) // 锁住不卖的（从右往左 -2）
        {
            fortCopy.Find("button").gameObject.SetActive(false);
            fortCopy.Find("lockBtn").gameObject.SetActive(true);
        }
        else if (type == 2) // 锁住钻石购买
        {
            fortCopy.Find("button").gameObject.SetActive(false);
            fortCopy.Find("StarBtn").gameObject.SetActive(true);
            fortCopy.Find("StarBtn").Find("price").GetComponent<Text>().text = fortStarPrice[index].ToString();
            if (star < fortStarPrice[index])
            {
                //关闭按钮点击能力
                CloseBtn(fortCopy.Find("StarBtn"));
            }
            // Star buttons are added in ascending level order; CheckBtn relies on there being
            // exactly two, in this order.
            starFortBtn.Add(fortCopy.Find("StarBtn"));// StarBtn只有2个left = 2 // right = 1
        }

        else if (type == 3) // 正常金币购买
        {
            fortCopy.Find("button").Find("price").GetComponent<Text>().text = "$" + Conversion.StringUnit(fortCurPrice[index]);
            //价格大于当前金钱则关闭点击能力
            if (Conversion.FloatCompare(gold, fortCurPrice[index]) == false)
            {
                CloseBtn(fortCopy.Find("button"));
            }
            goldFortBtn.Add(fortCopy.Find("button"));
        }

        else if (type == 4) // 生成不用花钱购买的按钮
        {
            fortCopy.Find("button").gameObject.SetActive(false);
            fortCopy.Find("AdBtn").gameObject.SetActive(true);
        }
    }

    private void SetDefault(Transform trans)
    {
        trans.Find("sprite").GetComponent<Image>().sprite = defaultSprite;
        trans.Find("name").GetComponent<Text>().text = "??????";
        trans.Find("button").gameObject.SetActive(false);
        trans.Find("lockBtn").gameObject.SetActive(true);
        trans.Find("rate").Find("Fill Area").gameObject.SetActive(false);
        trans.Find("atk").Find("Fill Area").gameObject.SetActive(false);
    }

    //加载炮台初次价格
    private void InitFortBasePrice()
    {
        // Slot i costs 1500 × 3.1^(i − 1); slot 3 is 1500 × 9.61 = 14415.
        fortInitPrice = new float[fortNumber + 1];
        fortInitPrice[0] = 100;// 留给草坪

        for (int i = 1; i <= fortNumber; i++)//按公式推导的炮台价格
        {
            fortInitPrice[i] = 1500 * Mathf.Pow(3.1f, i - 1);
        }
    }

    //加载炮台当前价格
    private void InitFortPrice()
    {
        int[] buyTime = new int[fortNumber + 1];
        for (int i = 0; i <= fortNumber; ++i)
        {
            buyTime[i] = PlayerPrefs.GetInt("buyTimes" + i, 0);
        }
        fortCurPrice = new float[fortNumber + 1];
        // downLevel must be 1 to 10, since downAddition has ten entries.
        int downLv = PlayerPrefs.GetInt("downLevel", 1);

        // Current price = base × growth^buyTimes × downAddition. Slot 1 bought twice at downLevel
        // 1 gives 1500 × 1.175² ≈ 2070.94.
        fortCurPrice[0] = fortInitPrice[0] * Mathf.Pow(1.07f, buyTime[0]) * downAddition[downLv - 1];
        for (int i = 1; i <= fortNumber; i++)
        {
            fortCurPrice[i] = fortInitPrice[i] * (Mathf.Pow(1.175f, buyTime[i])) * downAddition[downLv - 1];
        }
    }

    //根据购买个数返回某个炮台购买某个个数的价格
    public float GetFortPrice(int index, int time)
    {
        int buyTime = PlayerPrefs.GetInt("buyTimes" + index, 0);
        int downLv = PlayerPrefs.GetInt("downLevel", 1);
        float allPrice = 0;
        for (int i = 0; i < time; ++i)
        {
            if (index == 0)
            {
                allPrice += fortInitPrice[index] * Mathf.Pow(1.07f, buyTime + i) * downAddition[downLv - 1];
                continue;
            }
            allPrice += fortInitPrice[index] * Mathf.Pow(1.175f, buyTime + i) * downAddition[downLv - 1];
        }
        return allPrice;
    }

    //刷新某个炮台价格
    public void updateFortCurPrice(int i)
    {
        int buyTime = PlayerPrefs.GetInt("buyTimes" + i, 0);
        int downLv = PlayerPrefs.GetInt("downLevel", 1);
        if (i == 0)
        {
            fortCurPrice[i] = fortInitPrice[i] * Mathf.Pow(1.07f, buyTime) * downAddition[downLv - 1];
            return;
        }
        fortCurPrice[i] = fortInitPrice[i] * (Mathf.Pow(1.175f, buyTime)) * downAddition[downLv - 1];
    }

    // 初始化炮台钻石价格（购买）
    private void InitFortStarPrice()
    {
        fortStarPrice = new int[] {
            1, 2, 2, 3, 3, 4, 4, 5, 5, 6,
            6, 8, 10, 15, 20, 30, 40, 50, 60, 70,
            90, 110, 130, 150, 170, 200, 230, 260, 290, 320,
            350, 390, 430, 470, 510, 550, 600, 650, 700, 750,
            800, 850, 900, 950, 1000, 1050, 1100, 1150, 1200, 1250
        };
    }

    // 初始化炮台攻速和攻击
    private void InitFortRateAtk()
    {
        fortRate = new float[] { 0.67f, 1f, 2f, 2f, 3.33f, 3.33f, 3.33f, 3.33f, 5, 5, 5, 5, 5, 5, 10, 10, 2f, 10f, 10f,
                         10f, 10f, 10f, 10f, 10f, 20f, 20f, 20f, 30f, 30f, 30f, 33f, 36f, 39f, 42f, 45f, 48f, 51f, 54f, 57f,
                         60f, 63f, 66f, 69f, 52f, 55f, 58f, 61f, 64f, 67f, 70f, };
        fortAtk = new float[] { 0.67f, 1.1f, 2.2f, 3.2f, 3f, 4f, 5f, 6f, 6f, 6f, 7f, 8f, 9f, 10f, 8f, 8f, 20f, 15f, 16,
                       17f, 19f, 21f, 23, 25, 25, 29, 33f, 30f, 34f, 40f, 43f, 46f, 49f, 52f, 55f, 58f, 61f, 64f, 67f,
                       70f, 73f, 76f, 79f, 82f, 85f, 88f, 91f, 94f, 97f, 100, };
    }

    // 初始化炮台名称
    private void InitFortName()
    {
        fortName = new string[] {
            "E1", "KV2", "T-34-1", "FCM", "M4A2E4", "T-34-3", "SU-76G", "E50M", "T-34-2G", "WZ113G",
            "AMX 40", "WZ132", "Sfl IVc", "Rhm-B WT", "50M", "AMX ELC", "VK430P", "VK450B", "M4A3E8", "BDR G1B",
            "WZ111", "FV304", "ST1", "FV215B", "WZ132-1", "AIR-44", "RU251", "SPIC", "E100", "T30",
            "CXK-02", "AMG-28", "GTX-007", "T-34-S", "WZ331-A", "STN3", "T30-7", "JBT-2", "Rhm·B WT-S", "Sfl IVc-A",
            "VK410B-C", "VK420P-B", "M4A2E4-S", "M4A3E8-S", "AMX ELC-2", "KZW-N2", "FHG04", "PSII-2", "SSFK-1", "KOF-N0"
        };
    }

    //清空商店中炮台
    public void ClearFort()
    {
        // Destroy only takes effect at the end of the frame, so childCount and the indices stay
        // stable during this loop.
        for (int i = 0; i < fortParent.childCount; i++)
        {
            Destroy(fortParent.GetChild(i).gameObject);
        }
    }

    // 关闭购买按钮（点击事件）
    public void CloseBtn(Transform btn)
    {
        // The button needs "Image" and "price" children; both are dimmed to 40% alpha.
        btn.GetComponent<Button>().interactable = false;
        btn.GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
        btn.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
        btn.Find("price").GetComponent<Text>().color = new Color(1, 1, 1, 0.4f);
    }

    // 打开购买按钮（点击事件）
    public void ShowBtn(Transform btn)
    {
        btn.GetComponent<Button>().interactable = true;
        btn.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        btn.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1, 1);
        btn.Find("price").GetComponent<Text>().color = new Color(1, 1, 1, 1);
    }

    //刷新商店价格按钮
    public void CheckBtn()
    {
        string gold = PlayerPrefs.GetString("Gold", "1000");
        float num = float.Parse(gold);

        int star = PlayerPrefs.GetInt("star", 0);
        int maxLv = PlayerPrefs.GetInt("maxFortLv", 1);
        for (int i = 0; i < goldFortBtn.Count; i++)
        {
            // Each gold button maps back to its price through its entry's FortLevel − 1.
            if (Conversion.FloatCompare(num, fortCurPrice[goldFortBtn[i].parent.GetComponent<FortPurchase>().FortLevel - 1]))
            {
                ShowBtn(goldFortBtn[i]);
            }
            else
            {
                CloseBtn(goldFortBtn[i]);
            }
        }

        for (int i = 0; i < starFortBtn.Count; i++)
        {
            // Clamping to 5 matches the layout below level 6. Then i = 0 checks fortStarPrice[2]
            // against starFortBtn[1], the level 3 entry, and i = 1 checks fortStarPrice[1] against
            // level 2.
            if (maxLv < 5)
            {
                maxLv = 5;
            }

            // With maxLv 8, i = 0 pairs fortStarPrice[5] with starFortBtn[1] (level 6). i = 1
            // pairs fortStarPrice[4] with starFortBtn[0] (level 5), the same prices AddFort
            // displayed.
            if (star >= fortStarPrice[maxLv - 3 - i])
            {
                //开启按钮点击能力
                ShowBtn(starFortBtn[1 - i]);
            }
            else
            {
                CloseBtn(starFortBtn[1 - i]);
            }
        }
    }


    // 刷新购物界面里面的炮台
    private void InitBoxLevel()
    {
        boxLv = new int[]
       {
            1,1,1,1,
            2,2,2,3,3,3,4,4,4,5,5,
            6,7,8,9,10,
            11,12,13,14,15,
            16,17,18,19,20,
            21,22,23,24,25,
            26,27,28,29,30,
            31,32,33,34,35,
            36,37,38,39,40
       };
    }

    private void InitStarConsume()
    {
        starConsume = new int[fortSprite.Length];
        for (int index = 0; index < starConsume.Length; index++)
        {
            // Integer division steps the cost every five levels: index 0 to 3 gives 3, index 4
            // gives 6, and index 9 gives 9.
            starConsume[index] = ((index + 1) / 5 + 1) * 3;
        }
    }

    // 购买转盘砸开获取得钻石
    public int GetStarPrice()
    {
        int maxLv = PlayerPrefs.GetInt("maxFortLv", 1);
        // maxFortLv must lie between 1 and fortSprite.Length for this index.
        return starConsume[maxLv - 1];            // 时间关系，不再用计算，而直接引用已经算好的钻石
    }

    // 免广告买炮台活动时间
    public void FreeBuyTime()
    {
        ShootShop.Instance.tip_ad.SetActive(false);
        StartCoroutine("FreeBuyTimeIe");
    }

    IEnumerator FreeBuyTimeIe()
    {
        // Realtime wait, so the 30 seconds elapse even while the shop holds timeScale at 0.
        yield return new WaitForSecondsRealtime(30.0f); // 免广告购买炮台（全局只能看一次）

        int hasFreeBuy = PlayerPrefs.GetInt("FreeBuy", 0);              // FreeBuy = 1 已经看过，不需显示
        if (hasFreeBuy == 0)
        {
            // Turns on the random free buy and rebuilds the shop only when entries are already
            // built.
            PlayerPrefs.SetInt("FreeBuyRandom", 1);
            if (fortParent.childCount > 1)     // 刚进游戏，会执行一次空生成
            {
                UpdateShop();
            }
        }

        // Restarts adCheck, which now sees the flag and shows the tip.
        ShootShop.Instance.startAdCheck();
    }

    // 求降级及升级超渠带来的加倍
    private void InitAddition()
    {
        // Price multipliers indexed by downLevel − 1.
        downAddition = new float[]
        {
            1.0f,0.95f, 0.85f, 0.75f, 0.65f, 0.5f, 0.45f, 0.40f, 0.35f, 0.30f
        };

        upAddition = new float[]
        {
            1.0f,1.05f,1.10f,1.20f,1.40f,1.70f,2.10f,2.60f,3.25f,6.00f,
        };
    }
}
