/*
 * Holds the tutorial finger objects; each Guide method activates one of them, and nothing here
 * hides them. The scene builds them under an inactive Guide object, so a finger shows only once
 * Guide is active too.
 */
using UnityEngine;

public class GuideManager : MonoBehaviour
{
    public GameObject beatFinger;
    public GameObject autoMergeFinger;
    public GameObject mergeFinger;
    public GameObject aimFinger;
    public GameObject challengeFinger;

    private static GuideManager instance;
    public static GuideManager Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    public void MergeGuide()
    {
        mergeFinger.SetActive(true);
    }

    public void AutoMergeGuide()
    {
        autoMergeFinger.SetActive(true);
    }

    public void AimGuide()
    {
        aimFinger.SetActive(true);
    }

    public void ChallangeGuide()
    {
        challengeFinger.SetActive(true);
    }
}
