/*
 * Keeps gold as a string in PlayerPrefs under "Gold", starting from 1000 when unset, and shows it
 * through Conversion.StringUnit. GetGold adds the amount, saves, and redraws. It rechecks the shop
 * buttons while shopping and always refreshes ShootShop's buy button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gold : MonoBehaviour
{
    private static Gold instance;
    public static Gold Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Show(float.Parse(PlayerPrefs.GetString("Gold", "1000")));
    }

    public void UseGold(float num)
    {
        GetGold(-num);
    }

    public void GetGold(float num)
    {
        float gold = float.Parse(PlayerPrefs.GetString("Gold", "1000")) + num;
        PlayerPrefs.SetString("Gold", gold.ToString());
        Show(gold);
        if (ShopManager.Instance.shopping)
        {
            ShopManager.Instance.CheckBtn();
        }
        ShootShop.Instance.UpdateBuyBtn();
    }

    void Show(float gold)
    {
        GetComponent<Text>().text = Conversion.StringUnit(gold);
    }
}
