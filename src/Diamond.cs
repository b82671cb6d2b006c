/*
 * Keeps the star count in PlayerPrefs under "star", defaulting to 0, and mirrors it in the Text on
 * this object. GetDiamond adds any amount, including negative ones through UseDiamond. It then
 * saves, redraws, and rechecks the shop buttons while ShopManager is shopping.
 */
using UnityEngine;
using UnityEngine.UI;

public class Diamond : MonoBehaviour
{
    private static Diamond instance;
    public static Diamond Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Show(PlayerPrefs.GetInt("star", 0));
    }

    public void UseDiamond(int num)
    {
        GetDiamond(-num);
    }

    public void GetDiamond(int num)
    {
        int star = PlayerPrefs.GetInt("star", 0) + num;
        PlayerPrefs.SetInt("star", star);
        Show(star);
        if (ShopManager.Instance.shopping)
        {
            ShopManager.Instance.CheckBtn();
        }
    }

    void Show(int star)
    {
        GetComponent<Text>().text = star.ToString();
    }
}
