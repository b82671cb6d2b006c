/*
 * Builds the whole game scene in code. Parentless objects become roots, and reusable templates sit
 * under an inactive Prefabs root. Each manager and popup gets its children and public fields
 * filled by hand. Buttons are wired to the game's own handler methods, so a click through Commands
 * runs the real game code. Load builds the scene through Engine.LoadScene and then runs one frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

// The host's part: the scene the game's objects live in, built in code as the Unity scene would hold it.
public static class Scene
{
    /// <summary>
    /// Holds the objects Make created without a parent. Build clears the list first, so building
    /// again drops the earlier roots.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    public static IEnumerable<GameObject> Roots => roots.Where(g => g != null);

    // Builds the scene, wakes it, and runs the first frame (Start).
    public static void Load()
    {
        Engine.LoadScene(Build);
        Engine.Frame();
    }

    /// <summary>
    /// Every object in this file is created here, which keeps roots complete. The active flag is
    /// set after parenting.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent == null) roots.Add(go); else go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }
    /// <summary>
    /// Returns the new component rather than the object, so its fields can be set directly.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component, new() => Make(name, parent, active).AddComponent<T>();
    /// <summary>
    /// Sets the local position and returns the same object, so it can wrap a Make call inline.
    /// </summary>
    static GameObject At(GameObject go, float x, float y) { go.transform.localPosition = new Vector3(x, y, 0); return go; }
    /// <summary>
    /// A null name gives no sprite, so an Img made without a sprite argument stays empty and show
    /// prints no brackets for it.
    /// </summary>
    static Sprite Spr(string name) => name == null ? null : new Sprite { name = name };
    static Image Img(string name, Transform parent, string sprite = null, bool active = true)
    {
        var i = Add<Image>(name, parent, active);
        i.sprite = Spr(sprite);
        return i;
    }
    static Text Txt(string name, Transform parent, string text, bool active = true)
    {
        var t = Add<Text>(name, parent, active);
        t.text = text;
        return t;
    }
    /// <summary>
    /// Each button also gets an Image and a TapticUI. The listener is optional for buttons whose
    /// handler is added elsewhere, such as the shop entry's buttons, which FortPurchase wires
    /// itself.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction click = null, bool active = true)
    {
        var go = Make(name, parent, active);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        go.AddComponent<TapticUI>();
        if (click != null) b.onClick.AddListener(click);
        return b;
    }
    /// <summary>
    /// A popup starts inactive with a single child named text that holds its message. Callers add
    /// buttons to it.
    /// </summary>
    static GameObject Pop(string name, Transform parent, string text)
    {
        var go = Make(name, parent, false);
        Txt("text", go.transform, text);
        return go;
    }

    public static void Build()
    {
        roots.Clear();
        // Templates go under this inactive root. That keeps them out of show's output and out of
        // Find's first step, which matches active roots only.
        var prefabs = Make("Prefabs", null, false).transform;
        // Fifty sprites named fort1 to fort50, where index lv - 1 holds level lv. The fort prefabs
        // and ShopManager.fortSprite share this array.
        var sprites = Enumerable.Range(1, 50).Select(i => Spr("fort" + i)).ToArray();

        Add<TTADManager>("TTADManager");
        Add<TTManager>("TTManager");
        var mgr = Make("Managers");
        mgr.AddComponent<OfflineReward>();
        mgr.AddComponent<League>();
        var progress = mgr.AddComponent<Progress>();
        var pops = mgr.AddComponent<PopManager>();
        mgr.AddComponent<PSManager>().LevelUp = Make("LevelUp", prefabs);
        Add<AudioSource>("mergeFortAudio", Add<AudioManager>("AudioManager").transform);
        Add<TimerCreater>("TimerCreater").CloneTemp = Add<Timer>("Timer", prefabs).gameObject;
        Add<FortGenerate>("FortGenerate");

        var tip = Make("tip", prefabs);
        Txt("text", tip.transform, "");
        Resources.Register("tip", tip);
        pops.MergePop = Txt("MergePop", prefabs, "New fort level!").gameObject;
        var trash = Add<TrashPop>("TrashPop", prefabs, false);
        trash.trashPop = Make("panel", trash.transform);
        trash.trashPop.transform.localScale = Vector3.zero;
        trash.fort = Img("fort", trash.trashPop.transform);
        trash.gold = Txt("gold", trash.trashPop.transform, "");
        trash.confirm = Btn("confirm", trash.trashPop.transform);
        // The TrashPop field cancle holds the button named cancel, so paths must use cancel.
        trash.cancle = Btn("cancel", trash.trashPop.transform);
        pops.TrashPop = trash.gameObject;

        // a fort prefab per level: TankMerge on the root, ShootBall on "RealTank"
        var plant = Add<Plantform>("Plantform");
        plant.forts = new Transform[50];
        plant.plantforms = new Transform[10];
        // Two rows of five slots, 200 apart. Slot i sits at x = -400 + (i % 5) * 200 and y = -300
        // - (i / 5) * 200, so slot 7 is at (0, -500) and slot 9 at (400, -500).
        for (int i = 0; i < 10; i++) plant.plantforms[i] = At(Make("Slot" + i, plant.transform), -400 + i % 5 * 200, -300 - i / 5 * 200).transform;
        for (int lv = 1; lv <= 50; lv++)
        {
            var fort = Make("Fort" + lv, prefabs);
            fort.AddComponent<TankMerge>();
            fort.AddComponent<Collider2D>();
            var real = Img("RealTank", fort.transform);
            real.sprite = sprites[lv - 1];
            real.gameObject.AddComponent<ShootBall>().fortLv = lv;
            // forts[lv - 1] is the template that FortPurchase hands to FortGenerate for level lv.
            plant.forts[lv - 1] = fort.transform;
        }

        // the shop entry prefab, filled by ShopManager.AddFort
        var entry = Make("Entry", prefabs);
        // FortPurchase looks up children named button, StarBtn and AdBtn, so those names below
        // must stay as they are.
        entry.AddComponent<FortPurchase>();
        Img("sprite", entry.transform);
        Txt("name", entry.transform, "");
        foreach (var s in new[] { "rate", "atk" }) Make("Fill Area", Add<Slider>(s, entry.transform).transform);
        foreach (var s in new[] { "button", "StarBtn" })
        {
            // The gold button starts active and the star button inactive. Each gets a price text
            // and a currency image.
            var b = Btn(s, entry.transform, null, s == "button");
            Txt("price", b.transform, "");
            Img("Image", b.transform, s == "button" ? "gold" : "star");
        }
        Img("lockBtn", entry.transform, "lock", false);
        Btn("AdBtn", entry.transform, null, false);

        // the main field: bricks meet the alarm zone and the main line; the challenge has its own
        var field = Make("Field").transform;
        Add<AlarmTrigger>("AlarmZone", field).gameObject.AddComponent<Collider2D>();
        Add<DestroyTriiger>("MainLine", field).gameObject.AddComponent<Collider2D>();
        var challenge = Add<Challenge>("Challenge");
        // The challenge's bricks and fort live under Level, the parent that Challenge.DestroyScene
        // clears.
        challenge.level = Make("Level", challenge.transform).transform;
        for (int i = 1; i <= 3; i++)
        {
            // Bricks sit at x = -200 + i * 100, which gives -100, 0 and 100, all at y 600.
            var brick = At(Make("Brick" + i, challenge.level), -200 + i * 100, 600);
            brick.tag = "Brick";
            // Each brick's Collider2D is what a touch command delivers. For example, touch
            // Field/MainLine Challenge/Level/Brick1 sends it to MainLine.
            brick.AddComponent<Collider2D>();
            brick.AddComponent<Brick_Challenge>();
        }
        var cfort = Make("Fort", challenge.level);
        cfort.tag = "fort";
        cfort.AddComponent<ShootBall>().fortLv = 1;
        // The challenge has its own AlarmZone and Line. Its AlarmZone shares a name with the one
        // under Field but not a parent, so the two paths differ.
        Add<AlarmTrigger_Challenge>("AlarmZone", challenge.transform).gameObject.AddComponent<Collider2D>();
        Add<DestroyTriiger_Challenge>("Line", challenge.transform).gameObject.AddComponent<Collider2D>();
        challenge.FailPop = Txt("FailPop", prefabs, "Challenge failed").gameObject;
        Btn("yes", challenge.FailPop.transform);

        var canvas = Make("Canvas").transform;
        Make("CanvasTop");
        var top = Make("Top", canvas).transform;
        var goldText = Txt("Gold", top, "");
        // Gold and Diamond write into the Text on their own object, so they must sit on these Text
        // objects.
        goldText.gameObject.AddComponent<Gold>();
        var starText = Txt("Star", top, "");
        starText.gameObject.AddComponent<Diamond>();
        var starBtn = Btn("StarShopBtn", top);
        var opener = starBtn.gameObject.AddComponent<StarShopBtn>();
        starBtn.onClick.AddListener(opener.OpenStarShop);
        Txt("healthTip", canvas, "Play for fun, rest your eyes").tag = "healthText";

        var shootShop = Add<ShootShop>("ShootShop", canvas);
        var buy = Btn("buy", shootShop.transform, shootShop.OnBuyBtn);
        Txt("price", buy.transform, "");
        Img("tank", buy.transform);
        Img("gold", buy.transform, "gold");
        shootShop.tip_ad = Txt("tip_ad", shootShop.transform, "Free with an ad").gameObject;
        shootShop.goldTrans = goldText.transform;
        shootShop.starTrans = starText.transform;

        // The shop panel starts inactive. Its Content child becomes ShopManager.fortParent, where
        // shop entry clones go.
        var shop = Make("Shop", canvas, false).transform;
        shootShop.shop = shop.gameObject;
        shootShop.goldPos = At(Make("goldPos", shop), 0, 1000).transform;
        var content = Make("Content", shop).transform;
        Btn("back", shop, shootShop.OnShopBackBtn);
        var getStars = Btn("getStars", shop);
        var starNew = getStars.gameObject.AddComponent<StarGetNew>();
        getStars.onClick.AddListener(starNew.OpenStarNew);

        var speed = Add<SpeedUpPop>("SpeedUpPop", canvas, false);
        var sp = speed.transform;
        speed._image = Img("image", sp, "speedUp").transform;
        speed._content = Txt("content", sp, "Double speed for 5 minutes").transform;
        speed._timeBar = Img("timeBar", sp).transform;
        speed.timeBarFill = Img("fill", speed._timeBar).transform;
        speed.remaining = Txt("remaining", speed._timeBar, "");
        speed.adbtn = Btn("ad", sp, speed.OnAdBtn);
        speed.starbtn = Btn("star", sp, speed.OnStarBtn);
        speed.starText = Txt("price", speed.starbtn.transform, "");
        speed._adbtn = speed.adbtn.transform;
        speed._starbtn = speed.starbtn.transform;
        speed._back = Btn("back", sp, speed.OnBackBtn).transform;
        // All six parts start at zero scale, so activating SpeedUpPop alone leaves them collapsed.
        foreach (var t in new[] { speed._image, speed._content, speed._timeBar, speed._adbtn, speed._starbtn, speed._back }) t.localScale = Vector3.zero;
        speed.speedUpAnima = Txt("SpeedUpAnima", canvas, "x2", false).gameObject;
        shootShop.speedUpPop = speed.gameObject;

        var auto = Add<AutoMergePop>("AutoMerge", canvas);
        auto.cdGo = Make("cd", auto.transform, false);
        auto.cdText = Txt("time", auto.cdGo.transform, "");
        auto.autoMergePop = Make("AutoMergePop", canvas, false);
        auto.popTrans = Make("panel", auto.autoMergePop.transform).transform;
        auto.starBtn = Btn("star", auto.popTrans, auto.OnStarBtn);
        auto.starText = Txt("price", auto.starBtn.transform, "");
        auto.adBtn = Btn("ad", auto.popTrans, auto.OnAdBtn);
        Btn("close", auto.popTrans, auto.OnCloseBtn);

        var levelUp = Add<FortLevelUp>("FortLevelUp", canvas);
        // FortLevelUp.OpenPop fills fortImage and fortName from ShopManager's arrays and then
        // activates this pop.
        levelUp.pop = Pop("pop", levelUp.transform, "Watch an ad for a better fort");
        levelUp.fortImage = Img("fort", levelUp.pop.transform);
        levelUp.fortName = Txt("name", levelUp.pop.transform, "");
        Btn("ad", levelUp.pop.transform, levelUp.OnAdBtn);
        Btn("back", levelUp.pop.transform, levelUp.OnBackBtn);

        var tipPop = Add<TipPop>("TipPop", canvas);
        tipPop.fullTip = Pop("fullTip", tipPop.transform, "The platform is full");
        // The ok button only hides the popup, through a lambda rather than a TipPop method.
        Btn("ok", tipPop.fullTip.transform, () => tipPop.fullTip.SetActive(false));

        var fly = Add<FlyDiamond>("FlyDiamond", canvas);
        // Both icons are templates under Prefabs; FlyDiamond clones them under itself for each
        // flight.
        fly.goldIcon = Img("goldIcon", prefabs, "gold").gameObject;
        fly.starIcon = Img("starIcon", prefabs, "star").gameObject;

        var guide = Make("Guide", canvas, false).transform;
        progress.guide = guide.gameObject;
        var guides = Add<GuideManager>("GuideManager", canvas);
        GameObject Finger(string n) => Img(n, guide, "finger", false).gameObject;
        guides.beatFinger = Finger("beatFinger");
        guides.autoMergeFinger = Finger("autoMergeFinger");
        guides.mergeFinger = Finger("mergeFinger");
        guides.aimFinger = Finger("aimFinger");
        guides.challengeFinger = Finger("challengeFinger");

        var alarm = Add<Alarm>("Alarm", canvas);
        alarm.alarm = Img("alarm", alarm.transform);
        alarm.line = Img("line", alarm.transform);
        // Both alarm images start with alpha 0, fully transparent. Because that colour is not
        // opaque white, show prints it.
        alarm.alarm.color = new Color(106 / 255f, 20 / 255f, 20 / 255f, 0);
        alarm.line.color = new Color(197 / 255f, 27 / 255f, 27 / 255f, 0);
        Txt("BossTip", canvas, "Boss incoming!", false).gameObject.AddComponent<BossTip>();
        At(Img("trashcan", canvas, "trash").gameObject, 400, -900);

        // league suggestion with its two confirmations
        var suggest = Add<SuggestPop>("SuggestPop", canvas, false);
        var panel = suggest.GO = Make("panel", suggest.transform).transform;
        suggest.curPower = Txt("curPower", panel, "");
        suggest.nextPower = Txt("nextPower", panel, "");
        suggest.atkText = Txt("atk", panel, "");
        suggest.saleText = Txt("sale", panel, "");
        suggest.suggestPos1 = At(Make("suggestPos1", panel), -150, -300).transform;
        suggest.suggestPos2 = At(Make("suggestPos2", panel), 150, -300).transform;
        suggest.surePos1 = At(Make("surePos1", panel), 0, -300).transform;
        suggest.surePos2 = At(Make("surePos2", panel), 150, -300).transform;
        // The lambda reads progress.upgradePop when clicked, so assigning that field a few lines
        // later is fine.
        progress.upButton = Btn("up", panel, () => progress.upgradePop.SetActive(true));
        // sureBtn and upButton are the same object, as are downBtn and downButton below.
        suggest.sureBtn = progress.upButton.gameObject;
        suggest.downGo = Make("down", panel);
        progress.downButton = Btn("downBtn", suggest.downGo.transform, () => progress.downgradePop.SetActive(true));
        suggest.downBtn = progress.downButton.gameObject;
        Btn("back", panel, suggest.OnBackBtn);
        // Both confirmation pops sit under SuggestPop, which starts inactive, so they appear only
        // while SuggestPop is active.
        progress.upgradePop = Pop("upgradePop", suggest.transform, "Move up a league?");
        Btn("yes", progress.upgradePop.transform, suggest.OnUpgradeSureBtn);
        Btn("no", progress.upgradePop.transform, suggest.OnUpgradeCancleBtn);
        progress.downgradePop = Pop("downgradePop", suggest.transform, "Move down a league for lower prices?");
        Btn("yes", progress.downgradePop.transform, suggest.OnDowngradeSureBtn);
        Btn("no", progress.downgradePop.transform, suggest.OnDowngradeCancleBtn);
        progress.downgradeTip = Pop("DowngradeTip", canvas, "A brick broke through! A lower league makes forts cheaper");
        Btn("league", progress.downgradeTip.transform, () => suggest.gameObject.SetActive(true));

        challenge.challengeUI = Make("ChallengeUI", canvas, false);
        challenge.levelText = Txt("level", challenge.challengeUI.transform, "");
        Btn("back", challenge.challengeUI.transform, () => challenge.challengeUI.SetActive(false));

        var starShop = Add<StarShop>("StarShop", canvas);
        var ss = starShop.transform;
        // StarShopBtn and StarGetNew share the same shop panel, star text and spawn position, so
        // either one opens the same panel.
        opener.starShop = starNew.starShop = starShop.gameObject;
        opener.starText = starNew.starText = Txt("stars", ss, "");
        opener.generateStarPos = starNew.generateStarPos = ss;
        // One IAP button per product id, named after that id. Each reports a finished purchase to
        // StarShopBtn.OnPurchasFinish.
        foreach (var id in new[] { "bundle_8.99", "remove_ad", "star_0.99", "star_4.99", "star_9.99", "star_19.99", "star_49.99", "star_99.99" })
        {
            var iap = Btn(id, ss).gameObject.AddComponent<IAPButton>();
            iap.productId = id;
            iap.onPurchaseComplete.AddListener(opener.OnPurchasFinish);
        }
        // These lookups go by the button names from the loop above, so they must match ids in that
        // list.
        opener.bundleGo = ss.Find("bundle_8.99").gameObject;
        opener.adGo = At(ss.Find("remove_ad").gameObject, 0, -200);
        opener.restoreGo = At(Btn("restore", ss).gameObject, 0, -400);
        Btn("back", ss, starShop.OnBackBtn);

        var menu = Add<Menu>("Menu", canvas).transform;
        Btn("shop", menu, shootShop.OnShopBtn);
        Btn("speedUp", menu, shootShop.OnSpeedBtn);
        Btn("autoMerge", menu, auto.OnOpenBtn);
        Btn("league", menu, () => suggest.gameObject.SetActive(true));
        var levelMode = Add<LevelMode>("LevelMode", canvas);
        // The challenge button starts inactive. When clicked, it opens ChallengeUI and sets its
        // Level N text through InitUI.
        levelMode.challengeBtn = Btn("challenge", levelMode.transform, () => { challenge.challengeUI.SetActive(true); challenge.InitUI(); }, false).gameObject;

        // after ShootShop: ShopManager's Awake needs ShootShop.Instance
        var shopManager = Add<ShopManager>("ShopManager");
        shopManager.fort = entry;
        shopManager.fortParent = content;
        // The same array the fort prefabs use, so the shop and the platforms show the same sprite
        // for each level.
        shopManager.fortSprite = sprites;
        shopManager.defaultSprite = Spr("locked");
    }
}
