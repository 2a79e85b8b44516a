/*
 * Steers an AI car along waypoints and drives its rear wheels as AICarScript does, but without
 * sensors, respawn, the position boost or reversing. Each Update also looks up the objects named
 * AI1, AI2 and AI3. Once their shared lap counts pass set limits, it writes fixed steering angles
 * and front brake torque into those cars' AICarScript wheels. path is built once in Start and
 * indexed by GetSteer from then on.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
[AddComponentMenu("CarPhys/AIScripts/AICarScript")]
public class AIRaceSteering : MonoBehaviour
{
    public Vector3 centerOfMass;

    public Array path;

    public Transform pathGroup;

    public float maxSteer = 15f;

    public WheelCollider wheelFL;

    public WheelCollider wheelFR;

    public WheelCollider wheelRL;

    public WheelCollider wheelRR;

    public int currentPathObj;

    public float distFromPath = 20;

    public float maxTorque = 50;

    public float currentSpeed;

    public float topSpeed = 150;

    public float decellarationSpeed = 10;

    public Renderer breakingMesh;

    public Material idleBreakLight;

    public Material activeBreakLight;

    public bool isBreaking;

    public bool inSector;

    public bool isControll;

    public int[] gearRatio;

    public laps Lap;

    public virtual void Start()
    {
        GetComponent<Rigidbody>().centerOfMass = centerOfMass;
        GetPath();
    }

    public virtual void GetPath()
    {
        // path includes pathGroup's own Transform, because GetComponentsInChildren returns the
        // object itself too.
        Array array = (Array)pathGroup.GetComponentsInChildren(typeof(Transform));
        path = new Array();
        Transform child;
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(array);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Transform)) current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Transform));
            child = (Transform)current;
            path.Add(child);
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator, child);
        }
    }

    /// <summary>
    /// Unlike AICarScript, i ends on the first threshold above the speed, or on the last one when
    /// the speed reaches them all. With {20,40,60} at 45 the band is 40..60, so pitch = 1.25 and
    /// stays between 1 and 2 within a band; above 60 it keeps rising in the top band.
    /// </summary>
    public virtual void EngineSound()
    {
        var i = 0;
        // Stopping at Length-1 keeps gearRatio[i] in range for the lookup below. An empty array
        // still makes gearRatio[0] throw.
        for (; i < gearRatio.Length - 1; i++)
        {
            if (!(gearRatio[i] <= currentSpeed))
            {
                break;
            }
        }
        float minValue = 0;
        float maxValue = 0;
        if (i == 0) minValue = 0; else minValue = gearRatio[i - 1];
        maxValue = gearRatio[i];
        var pitch = (currentSpeed - minValue) / (maxValue - minValue) + 1;
        GetComponent<AudioSource>().pitch = pitch;
    }

    public virtual void Update()
    {
        // GetSteer runs every frame here, because no sensor state holds it back.
        GetSteer();
        if (isControll) Move();
        BreakingEffect();
        EngineSound();
        // The limits differ: AI3 and AI2 act after more than 2 laps, AI1 after more than 1. While
        // a condition holds, every frame repeats four GameObject.Find calls and rewrites the angle
        // and a brake torque of 100. AICarScript's GetSteer also writes steerAngle each frame, so
        // the angle that stays depends on which Update runs later. A missing object makes the
        // chain throw.
        if (laps.AI3Laps > 2)
        {
            GameObject.Find("AI3").GetComponent<AICarScript>().wheelFL.steerAngle = 25;
            GameObject.Find("AI3").GetComponent<AICarScript>().wheelFR.steerAngle = 25;
            GameObject.Find("AI3").GetComponent<AICarScript>().wheelFL.brakeTorque = 100;
            GameObject.Find("AI3").GetComponent<AICarScript>().wheelFR.brakeTorque = 100;
        }
        if (laps.AI1Laps > 1)
        {
            GameObject.Find("AI1").GetComponent<AICarScript>().wheelFL.steerAngle = 45;
            GameObject.Find("AI1").GetComponent<AICarScript>().wheelFR.steerAngle = 45;
            GameObject.Find("AI1").GetComponent<AICarScript>().wheelFL.brakeTorque = 100;
            GameObject.Find("AI1").GetComponent<AICarScript>().wheelFR.brakeTorque = 100;
        }
        if (laps.AI2Laps > 2)
        {
            GameObject.Find("AI2").GetComponent<AICarScript>().wheelFL.steerAngle = -35;
            GameObject.Find("AI2").GetComponent<AICarScript>().wheelFR.steerAngle = -35;
            GameObject.Find("AI2").GetComponent<AICarScript>().wheelFL.brakeTorque = 100;
            GameObject.Find("AI2").GetComponent<AICarScript>().wheelFR.brakeTorque = 100;
        }
    }

    public virtual void FixedUpdate()
    {
    }

    public virtual void GetSteer()
    {
        Transform aiPath = path[currentPathObj] as Transform;
        Vector3 relativeVector = transform.InverseTransformPoint(aiPath.position);
        // With maxSteer 15 and the waypoint at local (3,0,4), x/magnitude is 0.6, so both front
        // wheels steer 9.
        float newSteer = maxSteer * (relativeVector.x / relativeVector.magnitude);
        wheelFL.steerAngle = newSteer;
        wheelFR.steerAngle = newSteer;
        if (!(relativeVector.magnitude > distFromPath))
        {
            currentPathObj++;
        }
        if (currentPathObj >= path.length)
        {
            currentPathObj = 0;
        }
    }

    public virtual void Move()
    {
        // Speed is estimated as in AICarScript. Below topSpeed and outside a sector, the rear
        // wheels always get positive torque and no brake.
        currentSpeed = 6 * wheelRL.radius * wheelRL.rpm * 60 / 1000;
        currentSpeed = Mathf.Round(currentSpeed);
        if (!(currentSpeed > topSpeed) && !inSector)
        {
            wheelRL.motorTorque = maxTorque;
            wheelRR.motorTorque = maxTorque;
            wheelRL.brakeTorque = 0;
            wheelRR.brakeTorque = 0;
        }
        else if (!inSector)
        {
            wheelRL.motorTorque = 0;
            wheelRR.motorTorque = 0;
            wheelRL.brakeTorque = decellarationSpeed;
            wheelRR.brakeTorque = decellarationSpeed;
        }
    }

    public virtual void BreakingEffect()
    {
        if (isBreaking)
            breakingMesh.material = activeBreakLight;
        else
            breakingMesh.material = idleBreakLight;
    }

    public virtual void Main()
    {
    }
}
