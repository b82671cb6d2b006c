/*
 * Flashes two red UI images on a loop, like Alarm, but it has no static accessor. The shown
 * triggers, including the challenge one, call Alarm.Instance instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Alarm_Challenge : MonoBehaviour {
    public Image alarm;
    public Image line;
    Color alarmColor;
    Color lineColor;
    Color hideAlarm;
    Color hideLine;
    private bool isAlarm;

	void Start () {
	    alarmColor = new Color(106/255f, 20/255f, 20/255f, 103/255f);
	    lineColor = new Color(197/255f, 27/255f, 27/255f, 1);
	    hideAlarm = new Color(106/255f, 20/255f, 20/255f, 0);
        hideLine = new Color(197/255f, 27/255f, 27/255f, 0);
    }

    IEnumerator AlarmIe()
    {
        // One cycle is 0.5 s fade in, 0.5 s fade out started on completion, then a 1 s scaled-time
        // wait before the next.
        while (true)
        {
            line.DOColor(lineColor, 0.5f);
            alarm.DOColor(alarmColor, 0.5f).OnComplete(() =>
            {
                line.DOColor(hideLine, 0.5f);
                alarm.DOColor(hideAlarm, 0.5f);
            });
            yield return new WaitForSeconds(1);
        }
    }

    public void StartAlarm()
    {
        // The flag keeps a second StartAlarm from stacking another coroutine.
        if (!isAlarm)
        {
            StartCoroutine("AlarmIe");
            isAlarm = true;
        }
    }
    
    public void StopAlarm(){
        isAlarm = false;
        StopCoroutine("AlarmIe");
        line.DOColor(hideLine, 0.2f);
        alarm.DOColor(hideAlarm, 0.2f);
    }
}
