/*
 * Drives the main-screen buy button and the shop panel. UpdateBuyBtn looks at up to six fort
 * slots, starting five levels below maxFortLv and going down, and caches the offered slot and
 * price in tempIndex and tempPrice. OnBuyBtn spends that cache through GenerateFortNormal or
 * GenerateFort. Each of those bumps the slot's buy count, charges gold, refreshes ShopManager's
 * price and calls UpdateBuyBtn again. Opening the shop freezes game time and tweens the gold
 * counter, and closing restores both. adCheck polls the free-buy flags in PlayerPrefs and shows
 * the ad tip once one is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShootShop : MonoBehaviour
{
    FortGenerate fortGenerate;

    /// <summary>
    /// Fort object handed to FortGenerate; each generate method reassigns it before use.
    /// </summary>
    GameObject targetFort;//目标位置
    GameObject[] healthText;

    /// <summary>
    /// Captured when the shop opens so OnShopBackBtn can tween the gold counter back to where it
    /// was.
    /// </summary>
    Vector3 goldInitPos = new Vector3();
    Vector3 starInitScale = new Vector3();
    /// <summary>
    /// Written only by UpdateBuyBtn; OnBuyBtn and both generate methods read them, so UpdateBuyBtn
    /// has to run before any purchase.
    /// </summary>
    int tempIndex;              // 缓存点击的炮台索引
    float tempPrice;            // 缓存点击炮台的索引对应的价格

    public GameObject speedUpPop;//加速页面

    public GameObject shop;//购买页面
    public Transform goldTrans;//金币移动效果UI
    public Transform starTrans;//钻石移动及缩小效果UI

    [HideInInspector] public bool speedUp;//是否全体加速

    public float speed = 1f;

    /// <summary>
    /// False during the 0.15 second cooldown that BuyCD starts after each accepted click.
    /// </summary>
    private bool buycd = true;

    public Transform goldPos;

    public GameObject tip_ad;

    /// <summary>
    /// Set in Awake; ShopManager.FreeBuyTime reaches tip_ad through it during ShopManager's own
    /// Awake, so this Awake has to run first.
    /// </summary>
    public static ShootShop Instance
    {
        get
        {
            return instance;
        }
    }
    private static ShootShop instance;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        fortGenerate = GameObject.Find("FortGenerate").GetComponent<FortGenerate>();//获取场景脚本
        healthText = GameObject.FindGameObjectsWithTag("healthText");               // 获取健康游戏里的所有提示文字UI

        targetFort = Plantform.Instance.forts[0].gameObject;                        // 获取串头
        UpdateBuyBtn();                                                             // 更新买炮台按钮状态
        startAdCheck();
    }

    /// <summary>
    /// Stopping by name first keeps a single adCheck running; the string overloads are used because
    /// StopCoroutine by name only stops coroutines started by name.
    /// </summary>
    public void startAdCheck()
    {
        StopCoroutine("adCheck");
        StartCoroutine("adCheck");
    }

    public void stopAdCheck()
    {
        StopCoroutine("adCheck");
    }

    /// <summary>
    /// Stays idle until maxFortLv reaches 6, the same threshold at which ShopManager.InitShop
    /// starts locking forts. WaitForSeconds uses scaled time, so polling stalls while the shop
    /// holds timeScale at 0. Once a flag is set, it shows the tip, refreshes the button and exits,
    /// and FreeBuyTimeIe restarts it later.
    /// </summary>
    IEnumerator adCheck()
    {
        int maxLv = PlayerPrefs.GetInt("maxFortLv", 1);
        if (maxLv < 6)
        {
            yield break;
        }
        while (true)
        {
            int hasFreeBuy = PlayerPrefs.GetInt("FreeBuy", 0);                                      // 炮台免广告买炮台开关
            int hasFreeBuyRandom = PlayerPrefs.GetInt("FreeBuyRandom", 0);                          // 炮台随机免广告买炮台开关
            if (hasFreeBuy == 1 || hasFreeBuyRandom == 1)
            {
                tip_ad.SetActive(true);
                UpdateBuyBtn();
                yield break;
            }
            else
            {
                tip_ad.SetActive(false);
            }

            yield return new WaitForSeconds(3.0f);
        }
    }

    void Update()
    {
        // GetKey is true on every frame the key is held; repeat calls do nothing because
        // OnShopBackBtn only acts while the shop is visible.
        if (Input.GetKey(KeyCode.Escape))//返回按钮
        {
            OnShopBackBtn();
        }
    }

    public void OnBuyBtn()
    {            // 购买炮台
        // Clicks within the cooldown are dropped.
        if (buycd == false)
        {
            return;
        }

        StartCoroutine(BuyCD());

        // BuyGuide goes 0 to 1 on the first purchase and 1 to 2 on the next, which opens the merge
        // guide; testing 1 before 0 keeps one click from advancing two steps.
        if (PlayerPrefs.GetInt("BuyGuide", 0) == 1)
        {
            PlayerPrefs.SetInt("BuyGuide", 2);
            Progress.Instance.guide.SetActive(true);
            GuideManager.Instance.MergeGuide();
        }
        if (PlayerPrefs.GetInt("BuyGuide", 0) == 0)
        {
            PlayerPrefs.SetInt("BuyGuide", 1);
        }

        // If the platform still has room, a fort is bought; otherwise it shows the auto-merge
        // guide once, and then only the "full" tip.
        if (Plantform.Instance.CheckFullFort() == false)
        {
            int maxLv = PlayerPrefs.GetInt("maxFortLv", 1);
            int lvUpTime = PlayerPrefs.GetInt("FortLevelUp", 0);
            int clearUpTime = PlayerPrefs.GetInt("FortLevelUpClear", 0);

            // With maxLv 12, offered levels 3 to 6 (tempIndex + 1 above maxLv - 10 and below maxLv
            // - 5) form this band. After ten normal purchases here, with an ad available, popup
            // mode 2 opens. Both callbacks are subscribed, so a fort is generated however the
            // popup closes, and the counter resets.
            if (lvUpTime >= 10 && TTADManager.Instance.couldShow && tempIndex + 1 < maxLv - 5 && tempIndex + 1 > maxLv - 10 && tempIndex + 1 > 0)
            {
                FortLevelUp.Instance.OpenPop(tempIndex + 1, 2);
                FortLevelUp.Instance.AdBackQuick += GenerateFortNormal;
                FortLevelUp.Instance.AdFinishQuick += GenerateFort;
                PlayerPrefs.SetInt("FortLevelUp", 0);
            }
            else if (clearUpTime >= 10 && TTADManager.Instance.couldShow && tempIndex + 1 < maxLv - 3 && tempIndex + 1 >= maxLv - 5)
            {
                // Second band: for maxLv 12, offered levels 7 and 8 (at least maxLv - 5, below
                // maxLv - 3). It uses its own counter and popup mode 1.
                FortLevelUp.Instance.OpenPop(tempIndex + 1, 1);
                FortLevelUp.Instance.AdFinishQuick += GenerateFort;
                FortLevelUp.Instance.AdBackQuick += GenerateFortNormal;
                PlayerPrefs.SetInt("FortLevelUpClear", 0);
            }
            else
            {
                // Normal path: buy at once, save the platform, and count the purchase toward
                // whichever band the offered level falls in.
                GenerateFortNormal();
                Plantform.Instance.SaveFort();
                if (tempIndex + 1 < maxLv - 5 && tempIndex + 1 > maxLv - 10 && tempIndex + 1 > 0)
                {
                    PlayerPrefs.SetInt("FortLevelUp", lvUpTime + 1);
                }
                if (tempIndex + 1 < maxLv - 3 && tempIndex + 1 >= maxLv - 5)
                {
                    PlayerPrefs.SetInt("FortLevelUpClear", clearUpTime + 1);
                }
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("AutoMergeGuide", 0) != 1)
            {
                Progress.Instance.guide.SetActive(true);
                GuideManager.Instance.AutoMergeGuide();
            }
            else
            {
                TipPop.Instance.ShowFull();
            }
        }
    }

    /// <summary>
    /// Uses scaled time, so if timeScale is 0 the flag stays false until time resumes.
    /// </summary>
    IEnumerator BuyCD()
    {
        buycd = false;
        yield return new WaitForSeconds(0.15f);
        buycd = true;
    }

    /// <summary>
    /// Spawns the fort for the cached slot and increments buyTimes for it before
    /// updateFortCurPrice, so the recomputed price includes this purchase. UpdateBuyBtn may then
    /// offer a different slot.
    /// </summary>
    private void GenerateFortNormal()
    {
        targetFort = Plantform.Instance.forts[tempIndex].gameObject;

        fortGenerate.GenerateFort(targetFort);//炮台生成
        int num = PlayerPrefs.GetInt("buyTimes" + tempIndex, 0);
        PlayerPrefs.SetInt("buyTimes" + tempIndex, num + 1);

        //扣钱
        Gold.Instance.UseGold(tempPrice);
        ShopManager.Instance.updateFortCurPrice(tempIndex);

        UpdateBuyBtn();
    }

    /// <summary>
    /// The spawned fort sits level steps above the cached slot, but the buy count and the charge of
    /// tempPrice still go to slot tempIndex.
    /// </summary>
    private void GenerateFort(int level)
    {
        targetFort = Plantform.Instance.forts[tempIndex + level].gameObject;

        fortGenerate.GenerateFort(targetFort);//炮台生成
        int num = PlayerPrefs.GetInt("buyTimes" + tempIndex, 0);
        PlayerPrefs.SetInt("buyTimes" + tempIndex, num + 1);

        //扣钱
        Gold.Instance.UseGold(tempPrice);
        ShopManager.Instance.updateFortCurPrice(tempIndex);

        UpdateBuyBtn();
    }

    public void OnShopBtn()
    { // 打开商店
        // Rebuilds the shop entries with fresh prices before the panel shows.
        ShopManager.Instance.InitShopAll();
        // Found once and cached: FindObjectOfType skips inactive objects, and these are
        // deactivated below, so later lookups would fail.
        if (menuGO == null)
        {
            menuGO = FindObjectOfType<Menu>().gameObject;
        }
        if (levelModeGo == null)
        {
            levelModeGo = FindObjectOfType<LevelMode>().gameObject;
        }
        menuGO.SetActive(false);
        levelModeGo.SetActive(false);

        shop.SetActive(true);
        ShopManager.Instance.shopping = true;

        // SetUpdate(true) lets these tweens ignore Time.timeScale, which is set to 0 at the end of
        // this method.
        goldTrans.DOScale(1.15f, 0.3f).SetUpdate(true);//金币放大效果
        // Recorded before the move starts, so the restore targets the resting position.
        goldInitPos = goldTrans.localPosition;
        starInitScale = starTrans.localScale;
        goldTrans.DOMove(goldPos.position, 0.3f).SetUpdate(true);//金币移动效果

        Time.timeScale = 0;//游戏时间暂停
    }

    public void OnShopBackBtn()
    { // 返回游戏界面
        if (shop.activeSelf == true)
        {
            // Entries are destroyed here and rebuilt by InitShopAll the next time the shop opens.
            ShopManager.Instance.ClearFort();
            foreach (GameObject text in healthText)
            {
                text.SetActive(true);
            }
            shop.SetActive(false);
            ShopManager.Instance.shopping = false;
            // These tweens run on scaled time; they still animate because timeScale returns to 1
            // in this same call.
            goldTrans.DOScale(1.0f, 0.3f);
            goldTrans.DOLocalMove(goldInitPos, 0.3f);
            starTrans.DOScale(starInitScale, 0.3f);
            Time.timeScale = 1;

            menuGO.SetActive(true);
            levelModeGo.SetActive(true);

            UpdateBuyBtn();
        }
    }

    public void OnSpeedBtn()
    { // 限时加速入口
        // Marks the speed guide as seen and hides its finger, then freezes game time while the
        // popup shows.
        PlayerPrefs.SetInt("SpeedGuide", 1);
        if (GuideManager.Instance != null)
        {
            Progress.Instance.guide.SetActive(false);
            GuideManager.Instance.beatFinger.SetActive(false);
        }
        speedUpPop.SetActive(true);
        Time.timeScale = 0;
    }

    public void StartSpeedUp()
    { // 开始全体加速
        // Sets speed to 0.5 and raises speedUp; StopSpeedUp puts both back to 1 and false.
        speed = 0.5f;
        speedUp = true;
    }
    public void StopSpeedUp()
    { // 停止全体加速
        speed = 1;
        speedUp = false;
    }

    IEnumerator SpeedNormal()
    { // 停止全体加速
        yield return new WaitForSeconds(150);
        speed = 1;
        speedUp = false;
    }

    /// <summary>
    /// Disables the buy button and dims it and its price, tank and gold icons to 40% alpha; the
    /// children are found by name on every call.
    /// </summary>
    private void CloseBtn()
    { // 关闭购买按钮
        transform.Find("buy").GetComponent<Button>().interactable = false;
        transform.Find("buy").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
        transform.Find("buy").Find("price").GetComponent<Text>().color = new Color(1, 1, 1, 0.4f);
        transform.Find("buy").Find("tank").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
        transform.Find("buy").Find("gold").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
    }

    private void ShowBtn()
    { // 打开购买按钮
        transform.Find("buy").GetComponent<Button>().interactable = true;
        transform.Find("buy").GetComponent<Image>().color = new Color(1, 1, 1, 1);
        transform.Find("buy").Find("price").GetComponent<Text>().color = new Color(1, 1, 1, 1);
        transform.Find("buy").Find("tank").GetComponent<Image>().color = new Color(1, 1, 1, 1);
        transform.Find("buy").Find("gold").GetComponent<Image>().color = new Color(1, 1, 1, 1);
    }

    // 计算被锁定的炮台索引
    private int[] forkShop;
    /// <summary>
    /// Builds the table on the first call only; later calls return early.
    /// </summary>
    private void GenerateForkShop()
    {
        if (forkShop != null)
        {
            return;
        }

        forkShop = new int[] {
            1, 1, 1, 1, 1,
            1,1, 2, 2, 2,
            3, 3, 4, 5,6,
            7, 8, 9, 10, 11,
            12, 13, 14, 15,16,
            17, 18, 19, 20,21,
            22, 23, 24, 25, 26,
            27, 28, 29, 30, 31,
            32, 33, 34, 35, 36,
            37, 38, 39, 40, 41
        };
    }

    GameObject menuGO;
    GameObject levelModeGo;
    // 刷新游戏商店里面的购买按钮状态
    public void UpdateBuyBtn()
    {
        // Starts disabled; CheckBuyBtn re-enables the button only if the player can afford the
        // chosen price.
        CloseBtn();
        int maxLv = PlayerPrefs.GetInt("maxFortLv", 1);
        // These locals shadow the fields of the same names and are copied into them once the
        // choice is made.
        int tempIndex = 0;
        float tempPrice = 0;
        int hasFreeBuy = PlayerPrefs.GetInt("FreeBuy", 0);                                      // 炮台免广告买炮台开关
        int hasFreeBuyRandom = PlayerPrefs.GetInt("FreeBuyRandom", 0);                          // 炮台随机免广告买炮台开关
        int randomIndex;                                                                        // 取随机炮台数
        int tempRandomIndex = PlayerPrefs.GetInt("FreeBuyRandomIndex", 0);                      // 保存随机炮台数
        // The random slot, 4 to 6 since the int Range excludes its maximum, is saved after the
        // first pick. ShopManager.InitShop reads the same key.
        if (tempRandomIndex == 0)
        {
            randomIndex = Random.Range(4, 7);
        }
        else
        {
            randomIndex = tempRandomIndex;
        }
        PlayerPrefs.SetInt("FreeBuyRandomIndex", randomIndex);

        for (int i = 0; i < 6; ++i) // 记录最小索引及对应的金钱
        {
            // For maxLv 10 the loop visits slots 5, 4, 3, 2, 1, 0; with maxLv 6 only slots 1 and 0
            // exist, and negative slots are skipped.
            int index = maxLv - 5 - i;
            if (index >= 0)
            {
                float price = 0f;

                if (i == 0)
                {
                    // A free flag zeroes the choice; tempIndex 0 then reads as "nothing picked
                    // yet" in the comparisons below.
                    if (hasFreeBuy == 1)
                    {
                        tempPrice = 0;
                        tempIndex = 0;
                        continue;
                    }
                    if (hasFreeBuyRandom == 1 && i + 4 == randomIndex && TTADManager.Instance.couldShow)
                    {
                        tempPrice = 0;
                        tempIndex = 0;
                        continue;
                    }

                    // 最优惠的炮台价格临时调整为当前价格
                    tempPrice = price = ShopManager.Instance.fortCurPrice[index];

                    tempIndex = index;
                }
                else
                {
                    if (hasFreeBuy == 1 || hasFreeBuyRandom != 1 || i + 4 != randomIndex || TTADManager.Instance.couldShow == false)
                    {
                        // Slot i is priced as a batch of 2^i purchases. For example, i = 2 sums
                        // the next four purchases through GetFortPrice.
                        price = ShopManager.Instance.GetFortPrice(index, (int)(Mathf.Pow(2, i)));

                        // The cached choice is replaced when none is set yet or when
                        // Conversion.FloatCompare(tempPrice, price) holds, the same test
                        // CheckBuyBtn applies to gold against price.
                        if (tempIndex == 0 || Conversion.FloatCompare(tempPrice, price))
                        {
                            tempIndex = index;
                            tempPrice = price;
                        }
                    }
                }
            }
        }
        // Whichever slot wins, the price shown and charged is its single-purchase current price,
        // not the batch sum used to compare.
        tempPrice = ShopManager.Instance.fortCurPrice[tempIndex];

        this.tempIndex = tempIndex;
        this.tempPrice = tempPrice;

        transform.Find("buy").Find("price").GetComponent<Text>().text = Conversion.StringUnit(tempPrice);
        transform.Find("buy").Find("tank").GetComponent<Image>().sprite = ShopManager.Instance.fortSprite[tempIndex];

        CheckBuyBtn(tempPrice);
    }

    // 检查当前价格是否能购买
    private void CheckBuyBtn(float curPrice)
    {
        // Gold is stored as a string defaulting to "1000"; unparsable text counts as 0.
        string gold = PlayerPrefs.GetString("Gold", "1000");
        float num = 0;
        try
        {
            num = float.Parse(gold);
        }
        catch
        {
            num = 0;
        }
        if (Conversion.FloatCompare(num, curPrice))
        {
            ShowBtn();
        }
        else
        {
            CloseBtn();
        }
    }
}
