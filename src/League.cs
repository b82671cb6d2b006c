using UnityEngine;

public class League : MonoBehaviour
{
    [HideInInspector]
    public float[] leagues;//各段位需要的战力

    private static League instance;
    public static League Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
        InitLeagues();
    }

    // 初始化段位战力（0为初始段位）
    private void InitLeagues()
    {
        leagues = new float[]
        {
            0, 10, 40, 120, 300, 700, 1500, 3000, 6000, 12000
        };
    }
}
