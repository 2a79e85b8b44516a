/*
 * Keeps track of which checkpoint object an AI car is heading for and how far away it is. The
 * trigger handler advances the index and looks up the next point by name, and Update measures the
 * distance each frame. Once FinishScript reports more than one lap, Update sends the car back to
 * Point0 a single time.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AI1Position : MonoBehaviour {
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

	// AILapEnd stays true after the first reset, so the lap reset runs only once.
	if(FinishScript.AI1Laps > 1 && AILapEnd == false){
		CheckpointIndex = 0;
		ChkPoint = GameObject.Find("Point0");
		NextPoint = "Point" + CheckpointIndex / 2;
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
	
	// Integer division gives two consecutive indices the same name. For example, indices 4 and 5
	// both give "Point2".
	NextPoint = "Point" + CheckpointIndex / 2;	
	ChkPoint = GameObject.Find((string)NextPoint);
			}
	}
}
