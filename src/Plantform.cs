using UnityEngine;

public class Plantform : MonoBehaviour
{
    public Transform[] forts; // fort prefabs, index = level - 1
    public Transform[] plantforms; // the 10 slot anchors

    [HideInInspector]
    public Transform[] plantforms_go = new Transform[10]; // the fort on each slot, or null

    [HideInInspector]
    public int[] goState = new int[10]; // 0 idle, 1 held, 2 merging

    private static Plantform instance;
    public static Plantform Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        int[] saved = new int[plantforms_go.Length];
        for (int i = 0; i < plantforms_go.Length; i++)
        {
            saved[i] = PlayerPrefs.GetInt("fort" + i, 0);
        }
        for (int i = 0; i < plantforms_go.Length; i++)
        {
            if (saved[i] > 0)
            {
                FortGenerate.Instance.GenerateFort(i, forts[saved[i] - 1].gameObject);
            }
        }
    }

    public bool CheckFullFort()
    {
        foreach (Transform fort in plantforms_go)
        {
            if (fort == null)
            {
                return false;
            }
        }
        return true;
    }

    // each slot's fort level, 0 = empty
    public void SaveFort()
    {
        for (int i = 0; i < plantforms_go.Length; i++)
        {
            PlayerPrefs.SetInt("fort" + i, plantforms_go[i] == null ? 0 : plantforms_go[i].Find("RealTank").GetComponent<ShootBall>().fortLv);
        }
    }
}
