using System;
using UnityEngine;

/// <summary>
/// The lap counters are static, so all instances share them, and each Start resets them to zero.
/// </summary>
[System.Serializable]
public class laps : MonoBehaviour {
	[NonSerialized]
	public static int AI1Laps;
	[NonSerialized]
	public static int AI2Laps;
	[NonSerialized]
	public static int AI3Laps;
	[NonSerialized]
	public static int CarLaps;
	
	public bool lapes;
	public bool AI1lapes;
	public bool AI2lapes;
	
	
	public virtual void Start () {
		CarLaps = 0;
		AI1Laps = 0;
		AI2Laps = 0;
		AI3Laps = 0;
	}
	
	public virtual void Update () {
	}
	
	/// <summary>
	/// Player entry only sets lapes. AI1, AI2 and AI3 entries add one to their counts.
	/// </summary>
	public virtual void OnTriggerEnter ( Collider  box  ){
		if(box.gameObject.tag == "PlayerCar"){
				lapes = true;
				
		}
		if(box.gameObject.tag == "AI1"){
				AI1Laps++;
				
		}
		
		if(box.gameObject.tag == "AI2"){
				AI2Laps++;
				
		}
		
		if(box.gameObject.tag == "AI3"){
				AI3Laps++;
		}
	
	}

}
