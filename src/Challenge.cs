/*
 * Holds the challenge mode's state: the current level number, which InitUI shows as "Level N", the
 * gameover flag, and the level parent whose children DestroyScene destroys one by one. Awake
 * publishes the instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Challenge : MonoBehaviour
{
    [HideInInspector]
    public bool gameover;
    public int curLv = 1;
    public GameObject FailPop;//失败弹窗
    public GameObject challengeUI;//挑战界面
    public Transform level;//当前关卡物体的父物体
    public Text levelText;

    private static Challenge instance;
    public static Challenge Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    // 清除当前关卡
    public void DestroyScene()
    {
        for (int i = 0; i < level.childCount; i++)
        {
            Destroy(level.GetChild(i).gameObject);
        }
    }

    public void InitUI()
    {
        levelText.text = "Level " + curLv;
    }
}
