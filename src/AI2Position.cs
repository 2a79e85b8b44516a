/*
 * Tracks an AI car's target checkpoint and its distance to it, in the same way as the other AI
 * position components. Its trigger handler wraps the index before incrementing it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AI2Position : MonoBehaviour {
    public GameObject ChkPoint;
    public float AIDistance;
    public int CheckpointIndex;
	public int CurrentPoint;
    public object NextPoint;
	public finish FinishScript;
	public bool AILapEnd = false;
	
public virtual void Update (){
		if(Application.loadedLevel == 5){
			if(CheckpointIndex == 28){
			CheckpointIndex = 0;
			}
		}

		AIDistance = Vector3.Distance(this.gameObject.transform.position, ChkPoint.transform.position);

	// The lap reset clears the index and retargets Point0, but it leaves NextPoint unchanged until
	// the next checkpoint trigger.
	if(FinishScript.AI2Laps > 1 && AILapEnd == false){
		CheckpointIndex = 0;
		ChkPoint = GameObject.Find("Point0");
		AILapEnd = true;
	}

}

public virtual void OnTriggerEnter ( Collider  box  ){	
	if(box.gameObject.tag == "CheckPoint"){
		// On level 4 the index wraps to 0 instead of reaching 19.
		if(Application.loadedLevel == 4 && CheckpointIndex == 18){
			CheckpointIndex = 0;
		} else {
			CheckpointIndex++;
		}
	
	// Index 18 on level 4 wraps to 0, so the next lookup is "Point0" rather than "Point9".
	NextPoint = "Point" + CheckpointIndex / 2;	
	ChkPoint = GameObject.Find((string)NextPoint);
			}
	}
}
