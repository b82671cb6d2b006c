using UnityEngine;

public class TankMerge : MonoBehaviour
{
    [HideInInspector]
    public int plantformIndex;
    public float trashDistance = 100f; // dropped closer than this to the trashcan: trash pop
    bool held;

    public void ClearSelf()
    {
        Plantform.Instance.plantforms_go[plantformIndex] = null;
        Plantform.Instance.goState[plantformIndex] = 0;
        Plantform.Instance.SaveFort();
        Destroy(gameObject);
    }

    public void ResetSelf()
    {
        transform.position = Plantform.Instance.plantforms[plantformIndex].position;
        Plantform.Instance.goState[plantformIndex] = 0;
    }

    void OnMouseDown()
    {
        if (Plantform.Instance.goState[plantformIndex] == 0)
        {
            held = true;
            Plantform.Instance.goState[plantformIndex] = 1;
        }
    }

    void OnMouseDrag()
    {
        if (held)
        {
            transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }

    void OnMouseUp()
    {
        if (!held)
        {
            return;
        }
        held = false;
        GameObject trash = GameObject.Find("trashcan");
        if (trash == null || Vector3.Distance(transform.position, trash.transform.position) >= trashDistance)
        {
            ResetSelf();
            return;
        }
        // the TrashPop prefab is inactive: set its fields before OnEnable reads them
        TrashPop pop = Instantiate(PopManager.Instance.TrashPop, GameObject.Find("Canvas").transform).GetComponent<TrashPop>();
        pop.fortIndex = transform.Find("RealTank").GetComponent<ShootBall>().fortLv - 1;
        pop.tankMerge = this;
        pop.gameObject.SetActive(true);
    }
}
