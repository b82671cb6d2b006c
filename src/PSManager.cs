using UnityEngine;

public class PSManager : MonoBehaviour
{
    public GameObject LevelUp; // merge effect

    private static PSManager instance;
    public static PSManager Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }
}
