/*
 * Places a copy of a fort prefab on a platform slot. The one-argument overload scans plantforms_go
 * for the first null slot and does nothing when none is free. The indexed overload clones into
 * that slot, records it in Plantform and saves.
 */
using UnityEngine;

public class FortGenerate : MonoBehaviour
{
    private static FortGenerate instance;
    public static FortGenerate Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    // into the first empty slot
    public void GenerateFort(GameObject fort)
    {
        for (int i = 0; i < Plantform.Instance.plantforms_go.Length; i++)
        {
            if (Plantform.Instance.plantforms_go[i] == null)
            {
                GenerateFort(i, fort);
                return;
            }
        }
    }

    public void GenerateFort(int index, GameObject fort)
    {
        GameObject go = Instantiate(fort, Plantform.Instance.plantforms[index]);
        go.name = fort.name; // auto-merge pairs forts by name
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<TankMerge>().plantformIndex = index;
        Plantform.Instance.plantforms_go[index] = go.transform;
        Plantform.Instance.goState[index] = 0;
        Plantform.Instance.SaveFort();
    }
}
