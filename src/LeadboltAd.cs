/*
 * Requests a display ad through AdController again whenever the module-failed event method is
 * called. The Start and Update bodies are empty.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LeadboltAd : MonoBehaviour {
	
	public virtual void Start () {
	
	}
	
	public virtual void Update () {
	
	}
	
	public virtual void onModuleFailedEvent (){
		loadDisplayAd ();
	}
	
	/// <summary>
	/// The ad is initialised with a section id and the display type, then cached, then loaded, in
	/// that order.
	/// </summary>
	public static void loadDisplayAd (){
		AdController.initAdWithSectionId ("YOUR_SECTION_ID", AdController.TYPE_DISPLAY);
		AdController.loadAdToCache ();
		AdController.loadAd();
	}
}
