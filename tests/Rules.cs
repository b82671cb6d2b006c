/*
 * Checks the arithmetic and guards that the feature tests rely on. Each test starts a fresh scene
 * with chosen prefs, then reads shop prices, button interactable flags, prefs and logged toasts
 * after commands or direct calls.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules and guards the jobs rest on.
public class Rules : Game
{
    [Fact]
    public void PricesGrowBy107And1175AndDowngradeDiscounts()
    {
        Start("maxFortLv", 8, "buyTimes0", 2, "buyTimes1", 3, "downLevel", 3, "FreeBuyRandomIndex", 5);
        Run("click Canvas/Menu/shop");
        // These products come to 97.3 and 2068.35, shown rounded as $97 and $2.07K.
        Assert.Equal("$97", Text("Canvas/Shop/Content/Entry(Clone)#1/button/price")); // 100*1.07^2*0.85
        Assert.Equal("$2.07K", Text("Canvas/Shop/Content/Entry(Clone)#2/button/price")); // 1500*1.175^3*0.85
    }

    [Fact]
    public void CheckBtnMapsStarButtonsToTheirPrices()
    {
        Start("maxFortLv", 8, "star", 10, "FreeBuyRandomIndex", 5);
        Run("click Canvas/Menu/shop");
        Assert.True(Can("Canvas/Shop/Content/Entry(Clone)#6/StarBtn"));
        // Stars are spent through Diamond: 10 - 7 leaves 3, exactly entry 5's price, so a button
        // is enabled when the stars are at least its price.
        Diamond.Instance.UseDiamond(7);
        Assert.True(Can("Canvas/Shop/Content/Entry(Clone)#5/StarBtn")); // price 3
        Assert.False(Can("Canvas/Shop/Content/Entry(Clone)#6/StarBtn")); // price 4
    }

    [Fact]
    public void GoldButtonsGreyWhenGoldIsShort()
    {
        Start("Gold", "150");
        Assert.True(Can("Canvas/ShootShop/buy"));
        // 150 - 100 leaves 50, below the next price of 107, so the button greys out and its price
        // text drops to alpha 0.4.
        Run("click Canvas/ShootShop/buy");
        Assert.False(Can("Canvas/ShootShop/buy"));
        Assert.Equal(0.4f, Go("Canvas/ShootShop/buy/price").GetComponent<Text>().color.a);
        Run("click Canvas/Menu/shop");
        Assert.False(Can("Canvas/Shop/Content/Entry(Clone)#1/button"));
    }

    [Fact]
    public void AdClickedAgainAtOnceSaysNotReady()
    {
        Start();
        // A second click before the first ad is done gets only a toast.
        Run("click Canvas/Menu/autoMerge", "click Canvas/AutoMergePop/panel/ad", "click Canvas/AutoMergePop/panel/ad");
        Assert.Contains("Toast: Ad not ready, try again later", Logs);
    }

    [Fact]
    public void TwoBuyClicksInOneFrameBuyOneFort()
    {
        Start();
        var buy = Go("Canvas/ShootShop/buy").GetComponent<Button>();
        // Both clicks land inside one frame, yet only one fort is placed and only one charge is
        // made.
        Engine.Frame(() => { buy.onClick.Invoke(); buy.onClick.Invoke(); });
        Assert.Null(Slot(1));
        Assert.Equal(900, Gold, 2);
        Run("wait 0.2", "click Canvas/ShootShop/buy");
        Assert.Equal("Fort1", Slot(1));
    }

    [Fact]
    public void FullPlatformShowsFullTipWithoutCharge()
    {
        // A fort in each of slots 0 to 9 fills the platform.
        Start("fort0", 1, "fort1", 1, "fort2", 1, "fort3", 1, "fort4", 1, "fort5", 1, "fort6", 1, "fort7", 1, "fort8", 1, "fort9", 1);
        Run("click Canvas/ShootShop/buy");
        Assert.True(On("Canvas/TipPop/fullTip"));
        Assert.Equal(1000, Gold);
        Assert.Equal(0, Int("buyTimes0"));
    }

    [Fact]
    public void BoostAdds300UpToCap3600()
    {
        Start("star", 100);
        Run("click Canvas/Menu/speedUp", "click Canvas/SpeedUpPop/star", "click Canvas/SpeedUpPop/star");
        Assert.Equal(598, Timer.Instance.moneyTimeInt);
        // Twelve more boosts would pass the 3600 s cap, which holds at 3599, yet all 14 clicks
        // still charge 3 stars each: 100 - 42 = 58.
        for (int i = 0; i < 12; i++) Run("click Canvas/SpeedUpPop/star");
        Assert.Equal(3599, Timer.Instance.moneyTimeInt);
        Assert.Equal(58, Int("star"));
    }
}
