/*
 * Ends a challenge run when a collider tagged "Brick" reaches this trigger. It destroys every
 * brick, stops the alarm, reports a failure, shows the fail popup and stops the fort shooting.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class DestroyTriiger_Challenge : MonoBehaviour {
    
    void OnTriggerEnter2D(Collider2D coll)
	{
	    // The gameover flag, set below, makes only the first brick to arrive run the failure path.
	    if (Challenge.Instance.gameover)
	    {
	        return;
	    }
		if (coll.tag == "Brick")
		{		
			var bricks = GameObject.FindGameObjectsWithTag("Brick");
		   	foreach(GameObject brick in bricks)
			{
				brick.GetComponent<Brick_Challenge>().AllDestroied();
			}
			Alarm.Instance.StopAlarm();
			MultiHaptic.HapticHeavy();
		    Challenge.Instance.gameover = true;
		    TTADManager.Instance.Quest(Challenge.Instance.curLv.ToString(), "fail");
			var failTip = Instantiate(Challenge.Instance.FailPop, GameObject.Find("Canvas").transform);
			GameObject.FindGameObjectWithTag("fort").GetComponent<ShootBall>().shootSwitch = false;
			// The popup's "yes" button removes the popup, clears the challenge scene and reopens
			// and resets the challenge UI.
			failTip.transform.Find("yes").GetComponent<Button>().onClick.AddListener(() =>
			{
				Destroy(failTip);
			    Challenge.Instance.DestroyScene();
                Challenge.Instance.challengeUI.SetActive(true);
			    Challenge.Instance.InitUI();
			});
		}
	}
}
