/*
 * Runs the start countdown from the timing value. Each frame it subtracts the frame time and shows
 * the digit objects 3, 2 and 1 in turn, then TexGO, each with its own clip. It then starts the
 * music and enables the AI and player car controllers.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Counter : MonoBehaviour {
    public GameObject Digit1Object;
	public GameObject Digit2Object;
	public GameObject Digit3Object;
	public GameObject TexGO;
	public AICarScript AI1;
	public AICarScript AI2;
	public AICarScript AI3;
	public CarControl Car;
	public CarControl Pouche;
	public CarControl Oldcar;
	public CarControl Audi;
	private Vector3 TexScale;
	public float timing = 4;
	public AudioClip[] clip;
	
	public virtual void Start () {
		timing = 4;
	}

public virtual void Update (){
		// The music volume is read from PlayerPrefs again every frame.
		audio.volume = PlayerPrefs.GetFloat("MusicVol");
		// The countdown runs from 4. Each digit and sound starts once, in the frame in which
		// timing passes 3, 2, 1 and 0, and the cars start in the frame in which it passes -1.
		float before = timing;
		timing -= Time.deltaTime;
		if(timing <= 3 && before > 3){
		audio.PlayOneShot(clip[0]);
		Digit3Object.SetActive(true);
		} else if(timing <= 2 && before > 2){
		audio.PlayOneShot(clip[1]);
		Digit3Object.SetActive(false);
		Digit2Object.SetActive(true);
		} else if(timing <= 1 && before > 1){
		audio.PlayOneShot(clip[2]);
		Digit2Object.SetActive(false);
		Digit1Object.SetActive(true);
		} else if(timing <= 0 && before > 0){
		audio.PlayOneShot(clip[3]);
		Digit1Object.SetActive(false);
		TexGO.SetActive(true);
		} else if(timing < -1 && timing > -2){
			audio.Play();
		TexGO.SetActive(false);
			AI1.enabled = true;
			AI2.enabled = true;
			AI3.enabled = true;
			Car.enabled = true;
			Pouche.enabled = true;
			Audi.enabled = true;
			Oldcar.enabled = true;
		timing = -2;
		}
	}
}
