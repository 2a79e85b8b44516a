/*
 * Follows the player car's checkpoint progress. A checkpoint counts only if its name matches
 * NextPoint and the flag for the current index is not yet set, so checkpoints must be taken in
 * order. Update measures the distance to the target, and after lap one it clears all the flags and
 * restarts from Point0 once.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CarPosition : MonoBehaviour {
    public GameObject ChkPoint;
    public float CarDistance;
    public int CheckpointIndex;
	public bool LapEnd;
	public finish finishScript;
	 public int CurrentPoint;
    public string NextPoint = "Point0";
	
	public bool[] checkPointFlag;
	/// <summary>
	/// Clears only the first 18 flags, so checkPointFlag needs at least 18 entries.
	/// </summary>
	public virtual void Start () {
		int e = 0;
		 while(e < 18){
			checkPointFlag[e] = false;
			e++;
		 }
	}

public virtual void Update (){
		CarDistance = Vector3.Distance(this.gameObject.transform.position, ChkPoint.transform.position);

		if(finishScript.CarLaps > 1 && LapEnd == false){
			uncheckAllFlags();
			ChkPoint = GameObject.Find("Point0");
			CheckpointIndex=0;
			NextPoint = "Point" + CheckpointIndex;
			LapEnd = true;
		}

	}
	

public virtual void OnTriggerEnter ( Collider  box  ){	
	// The per-level wrap runs on every trigger entry, before the tag check. On levels 5, 4 and 3
	// the index wraps at 27, 18 and 22.
	if(Application.loadedLevel == 5){
			if(CheckpointIndex == 27){
			CheckpointIndex = 0;
			}
		}
	if(Application.loadedLevel == 4){
			if(CheckpointIndex == 18){
			CheckpointIndex = 0;
			}
		}
			if(Application.loadedLevel == 3){
			if(CheckpointIndex == 22){
			CheckpointIndex = 0;
			}
		}
	if(box.gameObject.tag == "CheckPoint"){
		
		// If NextPoint is "Point3", only a trigger named Point3 moves the index to 4 and targets
		// "Point4".
		if(checkPointFlag[CheckpointIndex] == false && box.gameObject.name == NextPoint){
				checkPointFlag[CheckpointIndex] = true;
				CheckpointIndex ++;
				NextPoint = "Point" + CheckpointIndex;	
				ChkPoint = GameObject.Find(NextPoint);
				print(NextPoint);
			}
			}
	}
	
	public virtual void uncheckAllFlags(){
		int e = 0;
		 while(e < checkPointFlag.Length){
			checkPointFlag[e] = false;
			e++;
		 }
	}
}
