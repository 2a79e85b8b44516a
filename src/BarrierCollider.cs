/*
 * When an AI or Player object enters the trigger, hides one barrier and the ChkPoints7 and
 * ChkPoints8 groups, and shows the other barrier and the CheckPoints group.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BarrierCollider : MonoBehaviour {
    public GameObject barrier;
	public GameObject barrier1;
	public GameObject CheckPoints;
	public GameObject ChkPoints7;
	public GameObject ChkPoints8;
	
	public virtual void Start () {
	
	}
	
	public virtual void Update () {
	
	}
	
	/// <summary>
	/// Later entries set the same states again, so only the first entry changes anything.
	/// </summary>
	public virtual void OnTriggerEnter ( Collider  box  ){	
	if(box.gameObject.tag == "AI" || box.gameObject.tag == "Player"){
			barrier.SetActive(false);
			barrier1.SetActive(true);
			CheckPoints.SetActive(true);
			ChkPoints7.SetActive(false);
			ChkPoints8.SetActive(false);
	}
}
}
