/*
 * Slides the star shop panel into view with a time-independent tween, pauses the game, and shows
 * the stored star count.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Purchasing;

public class StarGetNew : MonoBehaviour {
    public GameObject starShop;
	public Text starText;
	public Transform generateStarPos;
	public void OpenStarNew()
	{
		// SetUpdate(true) lets the slide run after timeScale is set to 0 below. Its OnComplete
		// closes ShootShop and pauses again.
		starShop.transform.DOLocalMoveY(0,0.3f).SetUpdate(true).OnComplete(() =>
			{
				ShootShop.Instance.OnShopBackBtn();
				Time.timeScale = 0;
			});
		var star = PlayerPrefs.GetInt("star", 0);
		starText.text = star.ToString();

		Time.timeScale = 0;
	}
}
