/*
 * League suggestion popup that pauses the game while open and restores normal time when disabled.
 * On enable it lays out the confirm and downgrade controls from Progress state and the saved
 * league. It then shows current and required power with a pass/fail colour, along with the saved
 * rank bonuses. Its buttons hand the actual league change to Progress and close Progress's upgrade
 * or downgrade popup.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SuggestPop : MonoBehaviour
{
    public Transform GO;
    public Text curPower;
    public Text nextPower;
    public Transform suggestPos1;
    public Transform suggestPos2;
    public Transform surePos1;
    public Transform surePos2;
    public GameObject sureBtn;
    public GameObject downGo;
    public GameObject downBtn;

    public Text atkText;
    public Text saleText;

    void OnEnable()
    {
        Time.timeScale = 0;

        int league = PlayerPrefs.GetInt("league", 0);
        // When Progress reports full, the confirm button shows and the downgrade group moves to
        // the first position; otherwise the group takes the second.
        if (Progress.Instance.GetFull())
        {
            sureBtn.SetActive(true);
            downGo.transform.position = suggestPos1.position;
        }
        else
        {
            sureBtn.SetActive(false);
            downGo.transform.position = suggestPos2.position;
        }
        // League 0 has no lower league, so the downgrade button hides and confirm takes the first
        // position.
        if (league == 0)
        {
            downBtn.SetActive(false);
            sureBtn.transform.position = surePos1.position;
        }
        else
        {
            downBtn.SetActive(true);
            sureBtn.transform.position = surePos2.position;
        }
        float curPower = Progress.Instance.GetCurPower();
        float nextPower = Progress.Instance.GetNextPower();
        this.curPower.text = Conversion.StringUnit(curPower);
        this.nextPower.text = Conversion.StringUnit(nextPower);
        // From() plays the tween in reverse, growing GO from 0 to its current scale.
        GO.transform.DOScale(0, .3f).From().SetEase(Ease.OutBack).SetUpdate(true);

        // Green when current power already meets the next requirement, red otherwise.
        if (curPower >= nextPower)
        {
            this.nextPower.color = new Color(114f / 255, 234f / 255, 117f / 255);
        }
        else
        {
            this.nextPower.color = new Color(183f / 255, 51f / 255, 31f / 255);
        }

        if (league == 0)
        {
            Progress.Instance.downButton.interactable = false;
        }
        else
        {
            Progress.Instance.downButton.interactable = true;
        }

        // At the last index of League.Instance.leagues there is nothing above, so upgrading is
        // blocked.
        if (league >= League.Instance.leagues.Length - 1)
        {
            Progress.Instance.upButton.interactable = false;
        }

        float saleCur = PlayerPrefs.GetFloat("rankAddition_DISCOUNT", 0);
        float atkCur = PlayerPrefs.GetFloat("rankAddition_ATK", 0);

        // Saved bonuses show as percentages; for example, 5 becomes "+5%".
        atkText.text = "+" + atkCur + "%";
        saleText.text = "+" + saleCur + "%";
    }

    private void OnDisable()
    {
        Time.timeScale = 1;
    }

    public void OnBackBtn()
    {
        GO.transform.DOScale(0, .2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(()=> {
            // Restores full scale so the next From() tween has a target. Deactivating triggers
            // OnDisable, which resumes time.
            GO.transform.localScale = Vector3.one;
            this.gameObject.SetActive(false);
            Progress.Instance.HideDowngradeTip();
        });
    }

    public void OnUpgradeSureBtn()
    {
        Progress.Instance.OnSureBtn();
        Progress.Instance.upgradePop.SetActive(false);
    }

    public void OnUpgradeCancleBtn()
    {
        Progress.Instance.upgradePop.SetActive(false);
    }

    public void OnDowngradeSureBtn()
    {
        Progress.Instance.OnDowngradeBtn();
        Progress.Instance.downgradePop.SetActive(false);
    }

    public void OnDowngradeCancleBtn()
    {
        Progress.Instance.downgradePop.SetActive(false);
    }
}
