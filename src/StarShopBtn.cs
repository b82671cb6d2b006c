/*
 * Opens the star shop and handles the purchase results it receives. OpenStarShop slides the panel
 * in, pauses the game and rearranges the buttons. OnPurchasFinish routes each product id to a star
 * grant or a flag. Star packs and the bundle add stars, report the purchase and close the shop.
 * The bundle and ad-removal ids only act once, gated by PlayerPrefs keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Purchasing;

public class StarShopBtn : MonoBehaviour {
    public GameObject starShop;
    public GameObject bundleGo;
    public GameObject adGo;
    public GameObject restoreGo;

    public Text starText;
    public Transform generateStarPos;
    public void OpenStarShop()
    {
        starShop.transform.DOLocalMoveY(0,0.3f).SetUpdate(true).OnComplete(() =>
        {
            ShootShop.Instance.OnShopBackBtn();
            Time.timeScale = 0;
        });
		var star = PlayerPrefs.GetInt("star", 0);
		starText.text = star.ToString();

        UpdateBtnState();

        Time.timeScale = 0;
    }

    private void UpdateBtnState()
    {
        // Owning the bundle hides both the bundle and ad buttons and moves the restore button to
        // the ad button's x at the bundle's y. The activeSelf checks make each rearrangement
        // happen only once.
        if (PlayerPrefs.GetInt("bundle_8.99", 0) == 1)
        {
            if (bundleGo.activeSelf)
            {
                restoreGo.transform.position = adGo.transform.position;
                restoreGo.transform.position = new Vector3(restoreGo.transform.position.x, bundleGo.transform.position.y, restoreGo.transform.position.z);
                bundleGo.SetActive(false);
                adGo.SetActive(false);
            }
        }	
        else
        {
            if  (PlayerPrefs.GetInt("NoAds", 0) == 1)
            {
                if (adGo.activeSelf)
                {
                    // The restore button takes the ad button's position when only NoAds is owned.
                    restoreGo.transform.position = adGo.transform.position;
                    adGo.SetActive(false);
                }
            }		
        }
    }
	public void OnPurchasFinish(Product product)
	{
		// A null product is ignored. Unknown ids are only logged.
		if (product != null)
		{
		switch (product.definition.id)
		{
			case "star_0.99":
				Debug.Log("star_0.99");
				GetStar(30);
				StartCoroutine(OnBackBtn());
				TTT.UploadPurchase("star", "30", 6, true);
				break;
			case "star_4.99":
				Debug.Log("star_4.99");
				GetStar(180);
				StartCoroutine(OnBackBtn());
				TTT.UploadPurchase("star", "180", 30, true);
				break;
			case "star_9.99":
				Debug.Log("star_9.99");
				GetStar(420);
				StartCoroutine(OnBackBtn());
				TTT.UploadPurchase("star", "420", 68, true);
				break;
			case "star_19.99":
				Debug.Log("star_19.99");
				GetStar(960);
				StartCoroutine(OnBackBtn());
				TTT.UploadPurchase("star", "960", 128, true);
				break;
			case "star_49.99":
				Debug.Log("star_49.99");
				GetStar(2550);
				StartCoroutine(OnBackBtn());
				TTT.UploadPurchase("star", "2550", 328, true);
				break;
			case "star_99.99":
				Debug.Log("star_99.99");
				GetStar(5700);
				StartCoroutine(OnBackBtn());
				TTT.UploadPurchase("star", "5700", 648, true);
				break;
			case "bundle_8.99":
				Debug.Log("bundle_8.99");
				// The PlayerPrefs check means a repeated bundle result grants nothing more. A
				// first purchase also sets NoAds.
				if (PlayerPrefs.GetInt("bundle_8.99",0) == 0)
				{
					GetStar(480);
					PlayerPrefs.SetInt("NoAds", 1);
					PlayerPrefs.SetInt("bundle_8.99",1);
					TTT.UploadPurchase("bundle", "1", 58, true);
					StartCoroutine(OnBackBtn());
				}
				break;
			case "remove_ad":
				Debug.Log("remove_ad");
				if (PlayerPrefs.GetInt("NoAds",0) == 0)
				{
					PlayerPrefs.SetInt("NoAds", 1);
					TTT.UploadPurchase("noad", "1", 30, true);
					// Removing ads does not close the shop; the buttons are rearranged after a
					// short delay.
					StartCoroutine(UpdateBtn());
				}
				break;
			default:
				Debug.Log(string.Format("Unrecognized productId \"{0}\"", product.definition.id));
				break;
		}
		}
	}
	private void GetStar(int number)
	{
		FlyDiamond.Instance.IAP_Star (generateStarPos);
		// Stars are added through Diamond.GetDiamond after the fly animation starts at
		// generateStarPos.
		Diamond.Instance.GetDiamond (number);

		TTADManager.Instance.Get_Coins(number, "Recharge");
	}
    IEnumerator OnBackBtn()
    {
        // A realtime wait is used because the game is paused while the shop is open, and a scaled
        // wait would never finish.
        yield return new WaitForSecondsRealtime(0.1f);
        starShop.transform.DOLocalMoveY(2436, 0.3f).SetUpdate(true);
        Time.timeScale = 1;
    }

    IEnumerator UpdateBtn()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        UpdateBtnState();
    }
}
