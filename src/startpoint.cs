/*
 * Keeps FinishingLine inactive until 25 seconds after the level loads, then activates it again in
 * every later frame. It also prints the frame time every frame.
 */
using System;
using UnityEngine;

[System.Serializable]
public class startpoint : MonoBehaviour {
	public GameObject FinishingLine;
    public GameObject[] Ppoints;
	
	public virtual void Start () {
		FinishingLine.SetActive(false);
	}
	
	public virtual void Update () {
		if(Time.timeSinceLevelLoad > 25.0f){
			FinishingLine.SetActive(true);
		}
		
		print(Time.deltaTime);
	}
}
