using UnityEngine;

// The bottom menu; the shop finds it by this type to hide it.
public class Menu : MonoBehaviour
{
}
