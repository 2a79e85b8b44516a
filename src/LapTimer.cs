/*
 * Adds each frame's deltaTime to timer and shows the running total in seconds in a fixed GUI label
 * drawn with guiSkin.
 */
using System;
using UnityEngine;

[Serializable]
public class LapTimer : MonoBehaviour
{
    public GUISkin guiSkin;

    public float timer;

    public float minute;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        timer += Time.deltaTime;
    }

    public virtual void OnGUI()
    {
        GUI.skin = guiSkin;
        GUI.Label(new Rect(100, 110, 300, 50), "Time : " + timer);
    }

    public virtual void Main()
    {
    }
}
