using UnityEngine;

public class PopManager : MonoBehaviour
{
    public GameObject MergePop; // new top level reached
    public GameObject TrashPop; // inactive prefab, opened by dragging a fort to the trashcan

    private static PopManager instance;
    public static PopManager Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }
}
