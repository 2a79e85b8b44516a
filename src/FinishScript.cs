/*
 * A component whose Start and Update bodies are empty, so attaching it adds no per-frame
 * behaviour.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FinishScript : MonoBehaviour {
	
	public virtual void Start () {
	
	}
	
	public virtual void Update () {
	
	}
}
