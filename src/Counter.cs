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

/// <summary>
/// Volume follows the saved MusicVol setting every frame.
/// </summary>
public virtual void Update (){
		audio.volume = PlayerPrefs.GetFloat("MusicVol");
		// The countdown runs from 4. Each digit and sound starts in a 0.1 second window, for
		// example 3 appears while timing is above 2.9 and no more than 3.
		timing -= Time.deltaTime;
		if(timing <= 3 && timing > 2.9f){
		audio.PlayOneShot(clip[0]);
		Digit3Object.SetActive(true);
		} else if(timing <= 2 && timing > 1.9f){
		audio.PlayOneShot(clip[1]);
		Digit3Object.SetActive(false);
		Digit2Object.SetActive(true);
		} else if(timing <= 1 && timing > .9f){
		audio.PlayOneShot(clip[2]);
		Digit2Object.SetActive(false);
		Digit1Object.SetActive(true);
		} else if(timing <= 0 && timing > -.1f){
		audio.PlayOneShot(clip[3]);
		Digit1Object.SetActive(false);
		TexGO.SetActive(true);
		} else if(timing < -1){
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
