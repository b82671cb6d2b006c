/*
 * Starts the shared alarm through Alarm.Instance and counts each collider tagged "Brick" that
 * enters this trigger.
 */
using UnityEngine;

public class AlarmTrigger_Challenge : MonoBehaviour {
    private int brickNumber;
	void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.tag == "Brick")
		{
		    Alarm.Instance.StartAlarm();
            brickNumber += 1;
		}
	}
}
