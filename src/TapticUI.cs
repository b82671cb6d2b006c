/*
 * Plays a light haptic on each click of the Button on this object when the "vibration" setting is
 * on.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapticUI : MonoBehaviour
{
    /// <summary>
    /// 为UGUI按钮注册触动反馈
    /// </summary>
    private void OnEnable()
    {
        // Removing the listener first keeps repeated enables from stacking duplicate listeners.
        gameObject.GetComponent<Button>().onClick.RemoveListener(OnButtonClick);
        gameObject.GetComponent<Button>().onClick.AddListener(OnButtonClick);
    }

    /// <summary>
    /// UGUI控件的点击反馈事件
    /// </summary>
    public void OnButtonClick()
    {
        // The default of 1 leaves vibration on until the setting is saved otherwise.
        if (PlayerPrefs.GetInt("vibration", 1) == 1)
        {
            MultiHaptic.HapticLight();
        }
    }
}
