/*
 * Credits a reward and animates its icon. DestroyBrick doubles the amount when twice is set and
 * adds it as gold, or as stars truncated to int, so 2.7 doubled gives 5 stars.
 */
using UnityEngine;
using DG.Tweening;

public class FlyDiamond : MonoBehaviour
{
    public GameObject goldIcon;
    public GameObject starIcon;

    private static FlyDiamond instance;
    public static FlyDiamond Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    // isGold: gold or stars; fly: show the flying icon; twice: double the amount
    public void DestroyBrick(Transform from, float num, bool isGold, bool fly, bool twice)
    {
        if (twice)
        {
            num *= 2;
        }
        if (isGold)
        {
            Gold.Instance.GetGold(num);
        }
        else
        {
            Diamond.Instance.GetDiamond((int)num);
        }
        if (fly)
        {
            Fly(isGold ? goldIcon : starIcon, from, isGold ? Gold.Instance.transform : Diamond.Instance.transform);
        }
    }

    public void IAP_Star(Transform from)
    {
        Fly(starIcon, from, Diamond.Instance.transform);
    }

    void Fly(GameObject icon, Transform from, Transform to)
    {
        GameObject go = Instantiate(icon, transform);
        go.transform.position = from.position;
        // SetUpdate(true) lets the 0.6 s tween run even while Time.timeScale is 0. The clone is
        // destroyed when it lands.
        go.transform.DOMove(to.position, 0.6f).SetUpdate(true).OnComplete(() => Destroy(go));
    }
}
