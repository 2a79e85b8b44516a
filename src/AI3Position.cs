/*
 * Holds an AI car's checkpoint index, its current target object and its distance to that target.
 * Triggers advance the target, and Update measures the distance and does a one-time reset to
 * Point0 after the car passes lap one.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AI3Position : MonoBehaviour {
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

	if(FinishScript.AI3Laps > 1 && AILapEnd == false){
		CheckpointIndex = 0;
		ChkPoint = GameObject.Find("Point0");
		AILapEnd = true;
	}

}

public virtual void OnTriggerEnter ( Collider  box  ){	
	if(box.gameObject.tag == "CheckPoint"){
				CheckpointIndex ++;
	if(Application.loadedLevel == 4){
		if(CheckpointIndex == 19){
		CheckpointIndex = 0;
		}
	}
	
	// Halving the index means the car needs two checkpoint entries to move on to the next Point
	// name. For example, index 7 gives "Point3".
	NextPoint = "Point" + CheckpointIndex / 2;	
	ChkPoint = GameObject.Find((string)NextPoint);
			}
	}
}
