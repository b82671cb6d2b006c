/*
 * Confirmation popup for discarding a fort. fortIndex and tankMerge must be set before the popup
 * is enabled, since OnEnable reads them. It pauses time while open, and either button resumes it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TrashPop : MonoBehaviour
{
    public GameObject trashPop;
    public Image fort;
    public Text gold;
    public Button confirm;
    public Button cancle;
    [HideInInspector]
    public int fortIndex;
    [HideInInspector]
    public TankMerge tankMerge;

    void OnEnable()
    {
        Time.timeScale = 0;

        // SetUpdate(true) lets the scale-in play while time is paused.
        trashPop.transform.DOScale(1, .5f).SetEase(Ease.OutBack).SetUpdate(true);

        fort.sprite = ShopManager.Instance.fortSprite[fortIndex];
        float gold = ShopManager.Instance.fortInitPrice[fortIndex];
        this.gold.text = "$" + Conversion.StringUnit(gold);

        // Confirm destroys the popup, clears the merge slot and flies a tenth of the fort's
        // initial price from the "trashcan" object; for example, a price of 500 gives 50.
        confirm.onClick.AddListener(()=> {
            Time.timeScale = 1;
            Destroy(gameObject);
            tankMerge.ClearSelf();
            float flyNum = gold / 10;
            FlyDiamond.Instance.DestroyBrick(GameObject.Find("trashcan").transform, flyNum, true, true, false);
        });

        cancle.onClick.AddListener(() => {
            Time.timeScale = 1;

            // Cancel shrinks the popup, then destroys it and resets the tank to its previous
            // state.
            trashPop.transform.DOScale(0, 0.3f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(()=> {
                Destroy(gameObject);
                tankMerge.ResetSelf();
            });
        });
    }

}
