/*
 * Works out the player's race position out of four each frame, and draws it with either the lap
 * count or the elapsed time. It reads the checkpoint index, distance and lap count for the three
 * AI cars and for the player car that PlayerPrefs "Vehicle" selects. Before it counts, it reduces
 * the AI indices to point numbers.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CalcPosition : MonoBehaviour {
	public AI1Position AI1Pos;
	public AI2Position AI2Pos;
	public AI3Position AI3Pos;
	public CarPosition[] CarPos;
	public finish FinishScript;
	public GUISkin  MenuSkin;
	public GUIStyle PosFont;
	public GUIStyle TimeFont;
	public Font FontType;
	[NonSerialized]
	public static int position;
	public float timer;
	public float BestTimer;
public float mints;
public float secs;

public string RaceTime;
public string BestTime;
public float AI1Distance;
public float AI2Distance;
public float AI3Distance;
public float Vehicle;
public float VehicleIndex;

	
	public virtual void Start () {
		position = 4;
		PlayerPrefs.SetInt("Renew", 0);
	}
	
	public virtual void Update () {
		// Font sizes follow the screen width. At 1000 pixels wide the position text is 60 and the
		// time text is 50.
		PosFont.fontSize = (int)(Screen.width * 0.06f);
		PosFont.normal.textColor = Color.white;
		PosFont.font = FontType;
		
		TimeFont.fontSize = (int)(Screen.width * 0.05f);
		TimeFont.normal.textColor = Color.white;
		
		timer += Time.deltaTime;   
    // For example, a timer of 125.7 gives 2 minutes and 5 seconds, so RaceTime reads "2:05".
    mints = Mathf.Floor(timer/ 60);
    secs = Mathf.Floor(timer % 60);
    RaceTime = string.Format("{0:0}:{1:00}", mints, secs);
		
	//car 
		VehicleIndex = PlayerPrefs.GetInt("Vehicle");
		
		// The count starts at last place, and each AI car the player is ahead of moves the player
		// up one place.
		position = 4;
		float[]AIDistances  = new float[]{ AI1Pos.AIDistance, AI2Pos.AIDistance, AI3Pos.AIDistance };
		// Halving puts each AI index on the same scale as its Point name, and the player's
		// CarPosition index already counts on that scale.
		int[] AIPoints  = new int[]{ AI1Pos.CheckpointIndex / 2, AI2Pos.CheckpointIndex / 2, AI3Pos.CheckpointIndex / 2 };
		int[] Laps  = new int[]{ this.FinishScript.AI1Laps, this.FinishScript.AI2Laps, this.FinishScript.AI3Laps };
	for(int ai = 0; ai < 3; ai++){
		 // Laps decide first. On equal laps the higher checkpoint index wins, and on an equal
		 // index the shorter distance to the next checkpoint wins.
		 if(this.FinishScript.CarLaps > Laps[ai]){ // Greater than AI Lap => Position Up
				// With three AI cars the count cannot drop below 1, and this guard keeps it there
				// anyway. For example, being ahead on laps of two cars and behind the third gives
				// 2.
				if(position > 1){
				position--;}
			} else if(this.FinishScript.CarLaps == Laps[ai]){
		
		 // The "Vehicle" preference is used as an index into CarPos, so it must be within the
		 // array's bounds.
		 if(CarPos[PlayerPrefs.GetInt("Vehicle")].CheckpointIndex > AIPoints[ai]){
					if(position > 1){
					position--;}
				} else {
					if(CarPos[PlayerPrefs.GetInt("Vehicle")].CheckpointIndex == AIPoints[ai]){
						 if(CarPos[PlayerPrefs.GetInt("Vehicle")].CarDistance < AIDistances[ai]){
								if(position > 1){
								position--;
			 	 	}
			  }
			 }
			}
			}
		}
		
		AI1Distance = AIDistances[0];
		AI2Distance = AIDistances[1];
		AI3Distance = AIDistances[2];
		Vehicle = CarPos[PlayerPrefs.GetInt("Vehicle")].CarDistance;
		
	}
	
	public virtual void OnGUI (){
		GUI.skin = MenuSkin ;
		// The HUD shows only until FinishScript marks the car as ended.
		if(!this.FinishScript.CarEnd){
		GUI.Label(new Rect(Screen.width *.8f, Screen.height * .04f, Screen.width * 0.2f, Screen.height * 0.2f), "" + position +"/4", PosFont);
		// With the "Laps" preference set to 1, the label shows the lap count out of 2. Otherwise
		// it shows the elapsed time.
		if(PlayerPrefs.GetInt("Laps") == 1){
		GUI.Label(new Rect(Screen.width *.11f, Screen.height * .046f, Screen.width * 0.2f, Screen.height * 0.2f), "" + this.FinishScript.CarLaps +"/2", TimeFont);
			} else {
		GUI.Label(new Rect(Screen.width *.11f, Screen.height * .046f, Screen.width * 0.2f, Screen.height * 0.2f), "" + RaceTime, TimeFont);
			}
		}
	}
}
