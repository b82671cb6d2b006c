/*
 * A challenge brick; AllDestroied removes its whole GameObject.
 */
using UnityEngine;

public class Brick_Challenge : MonoBehaviour
{
    public void AllDestroied()
    {
        Destroy(gameObject);
    }
}
