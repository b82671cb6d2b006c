using UnityEngine;

public class ShootBall : MonoBehaviour
{
    public int fortLv; // 1-based level
    [HideInInspector]
    public bool shootSwitch = true;
}
