/*
 * Shows short tips in two ways. The two-argument overload hands the text to the native single
 * toast and ignores the time value. The three-argument overload spawns a floating "tip" prefab
 * under the object named Canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipPop : MonoBehaviour
{
    public GameObject fullTip;
    static TipPop instance;
    static Text text;

    public static TipPop Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    public static void GenerateTip(string str, float time)
    {
        YomobGame.ShowSingleToast(str);
    }

    public static void GenerateTip(string str, float time, Vector3 pos)
    {
        GameObject go = Instantiate(Resources.Load("tip") as GameObject, GameObject.Find("Canvas").transform);
        go.transform.position = pos;
        Text text = go.GetComponentInChildren<Text>();
        text.text = str;

        text.transform.DOScale(1.1f, time);
        // Over the given time the text rises 100 units and grows to 1.1. Then its parent is
        // destroyed, which must be the spawned prefab root.
        text.transform.DOLocalMove(Vector3.up * 100, time).OnComplete(() => {
            Destroy(text.transform.parent.gameObject);
        });
    }

    public void ShowFull()
    {
        fullTip.SetActive(true);
    }
}
