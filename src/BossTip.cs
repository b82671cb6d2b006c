/*
 * Pulses the attached Text's alpha three times when the object is enabled, then restores the
 * original color and deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BossTip : MonoBehaviour {
    private void OnEnable()
    {
        StartCoroutine("Fade");
    }

    private void OnDisable()
    {
        StopCoroutine("Fade");
    }

    IEnumerator Fade()
    {
        var text = GetComponent<Text>();
        var color = text.color;
        // Three passes, each 1 s fade in and 1 s fade out inside a 2 s wait, so the tip hides
        // after about 6 s of scaled time.
        for (int i = 0; i <= 2; i++)
        {
            text.DOColor(new Color(color.r, color.g, color.b, 1f), 1f).OnComplete(() =>
            {
                text.DOColor(new Color(color.r, color.g, color.b, 0f), 1f);
            });
            yield return new WaitForSeconds(2f);
        }
        // The color is reset so the next OnEnable starts from the original alpha.
        text.color = color;
        gameObject.SetActive(false);
    }
}
