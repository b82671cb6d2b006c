/*
 * Calls Progress.AllScreenKill(true) when a collider tagged "Brick" enters this trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DestroyTriiger : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.tag == "Brick")
		{		
			Progress.Instance.AllScreenKill(true);
		}
	}
}
