using UnityEngine;

public class LevelMode : MonoBehaviour
{
    public GameObject challengeBtn; // challenge entry, shown from fort level 3

    private static LevelMode instance;
    public static LevelMode Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        CheckChallengeAfter();
    }

    public void CheckChallengeAfter()
    {
        if (PlayerPrefs.GetInt("maxFortLv", 1) >= 3)
        {
            challengeBtn.SetActive(true);
        }
    }
}
