/*
 * Popup for the speed-up boost, which is bought with stars or earned by watching a rewarded ad. On
 * enable it refreshes the star button and plays a staggered scale-in. If ShootShop reports the
 * boost active, it also starts the CountDown loop, which mirrors Timer.Instance.moneyTimeInt into
 * the remaining text and a fill bar. Each purchase either starts a fresh countdown of 300 or
 * extends the running one by 300, capped at 3600; 3600 is also the value that fills the bar.
 * Tweens use SetUpdate(true) and waits use real time, so both keep running while Time.timeScale is
 * 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpeedUpPop : MonoBehaviour
{
    public Text starText;
    int starPrice;
    public Text remaining;
    public Button adbtn;
    public Button starbtn;
    public GameObject speedUpAnima;

    public Transform _image;
    public Transform _content;
    public Transform _timeBar;
    public Transform _adbtn;
    public Transform _starbtn;
    public Transform _back;
    public Transform timeBarFill;

    /// <summary>
    /// Set only when this popup started the boost from idle. Closing the popup then shows
    /// speedUpAnima, and OnEnable clears the flag for the next opening.
    /// </summary>
    bool firstSpeedUp;

    private void OnEnable()
    {
        CheckButton();
        Show();
        if (ShootShop.Instance.speedUp)
        {
            StartCoroutine(CountDown());
        }
        else
        {
            remaining.text = "00:00";
            // An inactive boost shows zero time and an empty bar.
            timeBarFill.localScale = new Vector3(0, 1, 1);
        }
        firstSpeedUp = false;
    }

    void CheckButton()
    {
        int _star = PlayerPrefs.GetInt("star", 0);
        // The star button is enabled only when the saved "star" count covers the price from
        // ShopManager; for example, 40 stars against a price of 50 disables it.
        starPrice = ShopManager.Instance.GetStarPrice();
        starText.text = starPrice.ToString();
        if (_star >= starPrice)
        {
            starbtn.interactable = true;
        }
        else
        {
            starbtn.interactable = false;
        }
    }

    public void OnBackBtn()
    {
        // Deactivating the object stops any running CountDown coroutines. Reset then zeroes every
        // panel so the next Show scales them in from nothing.
        this.gameObject.SetActive(false);

        Reset();
        Time.timeScale = 1;

        if (firstSpeedUp)
        {
            speedUpAnima.SetActive(true);
        }
    }

    public void OnStarBtn()
    {
        // The balance changes here, which is why CheckButton runs again at the end.
        Diamond.Instance.UseDiamond(starPrice);

        TTADManager.Instance.Consume_Star("SpeedUp", starPrice);

        if (!ShootShop.Instance.speedUp)
        {
            firstSpeedUp = true;

            ShootShop.Instance.StartSpeedUp();
            StartCountDown();
            // Tweens the bar to the new time's share of 3600; for example, 300 gives a fill of
            // about 0.083.
            timeBarFill.DOScale(new Vector3(Timer.Instance.moneyTimeInt / 3600f, 1, 1), .5f).SetUpdate(true);
        }
        else
        {
            AddCountDown();
        }

        CheckButton();
    }

    public void OnAdBtn()
    {
        if (!TTADManager.Instance.couldShow)
        {
            // With no rewarded ad loaded, it shows a toast in the language chosen by
            // PushManager.ReadLanguage and returns without subscribing anything.
            TipPop.GenerateTip(PushManager.ReadLanguage() ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3);
            return;
        }

        TTADManager.Instance.Ad_Show_Event("DoubleSpeed");
        TTADManager.Instance.Ad_Button_Click("DoubleSpeed");

        TTADManager.Instance.AutoShowReward();

        // Clears handlers left by any earlier ad request first, so only the two added next run
        // when this ad closes. RewardFinish fires once, while CheckButton stays subscribed until
        // the next clear.
        TTADManager.Instance.CheckRewardEvent();
        TTADManager.Instance.RewardFinish += () => {
            TTADManager.Instance.Ad_View("DoubleSpeed");
            if (!ShootShop.Instance.speedUp)
            {
                firstSpeedUp = true;

                ShootShop.Instance.StartSpeedUp();
                StartCountDown();
                timeBarFill.DOScale(new Vector3(Timer.Instance.moneyTimeInt / 3600f, 1, 1), .5f).SetUpdate(true);
            }
            else
            {
                AddCountDown();
            }
        };
        TTADManager.Instance.CheckButton += () => {
            CheckButton();
        };
    }

    void Show()
    {
        // Each panel starts 0.07 after the previous one, so the last begins at 0.35.
        _image.DOScale(1, .3f).SetEase(Ease.OutBack).SetUpdate(true);
        _content.DOScale(1, .3f).SetEase(Ease.OutBack).SetDelay(0.07f).SetUpdate(true);
        _timeBar.DOScale(1, .3f).SetEase(Ease.OutBack).SetDelay(0.14f).SetUpdate(true);
        _adbtn.DOScale(1, .3f).SetEase(Ease.OutBack).SetDelay(0.21f).SetUpdate(true);
        _starbtn.DOScale(1, .3f).SetEase(Ease.OutBack).SetDelay(0.28f).SetUpdate(true);
        _back.DOScale(1, .3f).SetEase(Ease.OutBack).SetDelay(0.35f).SetUpdate(true);
    }

    void Reset()
    {
        _back.localScale = Vector3.zero;
        _adbtn.localScale = Vector3.zero;
        _content.localScale = Vector3.zero;
        _image.localScale = Vector3.zero;
        _timeBar.localScale = Vector3.zero;
        _starbtn.localScale = Vector3.zero;
    }

    public void StartCountDown()
    {
        Timer.Instance.StartCountDown(300);
        StartCoroutine(CountDown());
    }

    public void AddCountDown()
    {
        // Adds 300 unless that would pass 3600. For example, 3400 jumps straight to 3600, while
        // 1200 becomes 1500 and the bar tweens to about 0.42.
        if (Timer.Instance.moneyTimeInt > 3300)
        {
            Timer.Instance.StartCountDown(3600);
        }
        else
        {
            Timer.Instance.StartCountDown(Timer.Instance.moneyTimeInt + 300);

            timeBarFill.DOScale(new Vector3(Timer.Instance.moneyTimeInt / 3600f, 1, 1), .5f).SetUpdate(true);
        }
    }

    IEnumerator CountDown()
    {
        // Runs until the coroutine is stopped. While the boost is active the bar is set before the
        // one-second real-time wait; otherwise it is set after the wait, using the value read
        // before it.
        while (true)
        {
            int moneyTimeInt = Timer.Instance.moneyTimeInt;
            remaining.text = Timer.Instance.FormatTime(moneyTimeInt);
            if (!ShootShop.Instance.speedUp)
            {
                yield return new WaitForSecondsRealtime(1);
                timeBarFill.localScale = new Vector3(moneyTimeInt / 3600f, 1, 1);
            }
            else
            {
                timeBarFill.localScale = new Vector3(moneyTimeInt / 3600f, 1, 1);
                yield return new WaitForSecondsRealtime(1);
            }

        }
    }
}
