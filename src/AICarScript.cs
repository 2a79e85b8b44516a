/*
 * Drives an AI car around a looping list of waypoints. Start sets the Rigidbody's centre of mass
 * and collects the route. Each Update then reads the shared race position and lap counts, may
 * respawn the car, steers at the current waypoint, drives or brakes the rear wheels, and sets the
 * brake light and engine pitch. FixedUpdate runs raycast sensors that set flag and, through
 * AvoidSteer, the front steering; while flag is nonzero, Update skips waypoint steering. Move and
 * Sensors both write the rear brakeTorque, at frame rate and physics rate respectively.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
[AddComponentMenu("CarPhys/AIScripts/AICarScript")]
public class AICarScript : MonoBehaviour
{
    public Vector3 centerOfMass;

    public Counter CounterScript;

    public Array path;

    public Transform pathGroup;

    public float maxSteer = 15f;

    public float gearMinValue;

    public float gearMaxValue;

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

    public float SensorLenght = 5;

    public float frontSensorPoint = 2.4f;

    public float frontSensorSideDist = 0.8f;

    public float frontSensorAngle = 30;

    public float SideSensorLenght = 5;

    /// <summary>
    /// Number of front sensor rays that counted an obstacle in the last physics step; a nonzero
    /// value stops GetSteer.
    /// </summary>
    public int flag;

    public bool reversing;

    public float reverseCounter;

    public float waitForReverse = 2;

    public float reSpawnCounter;

    public float reSpawnWait = 3;

    public bool IncreseSpeed;

    public CalcPosition PosScript;

    public int AI1;

    public int AI2;

    public int AI3;

    public virtual void Start()
    {
        GetComponent<Rigidbody>().centerOfMass = centerOfMass;
        GetPath();
        CounterScript.enabled = false;
    }

    public virtual void GetPath()
    {
        // GetComponentsInChildren also returns pathGroup's own Transform, so path holds the group
        // object as well as every descendant.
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

    public virtual void EngineSound()
    {
        // The loop runs while thresholds are at or below currentSpeed, so the band ends below the
        // speed. With {20,40,60} at 45 the band is 20..40, and pitch = (45-20)/(40-20)+1 = 2.25.
        // Below the first threshold nothing is set, and the fields keep the band from an earlier
        // call.
        for (int i = 0; i < gearRatio.Length; i++)
        {
            if (!(gearRatio[i] <= currentSpeed))
            {
                break;
            }
            if (i == 0) gearMinValue = 0; else gearMinValue = gearRatio[i - 1];
            gearMaxValue = gearRatio[i];
        }
        float pitch = (currentSpeed - gearMinValue) / (gearMaxValue - gearMinValue) + 1;
        GetComponent<AudioSource>().pitch = pitch;
    }

    public virtual void Update()
    {
        GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SoundVol");
        // A position below 2 adds 40 to topSpeed and 4 to maxTorque once. IncreseSpeed lets the
        // else branch take back exactly those amounts, so 150 becomes 190 and later returns to
        // 150.
        if (CalcPosition.position < 2 && !IncreseSpeed)
        {
            topSpeed += 40;
            maxTorque += 4;
            IncreseSpeed = true;
        }
        else if (IncreseSpeed && CalcPosition.position >= 2)
        {
            topSpeed -= 40;
            maxTorque -= 4;
            IncreseSpeed = false;
        }
        AI1 = laps.AI1Laps;
        AI2 = laps.AI2Laps;
        AI3 = laps.AI3Laps;
        reSpawn();
        // flag comes from the latest FixedUpdate; while it is nonzero, the angle set by AvoidSteer
        // is not overwritten here.
        if (flag == 0) GetSteer();
        if (isControll) Move();
        BreakingEffect();
        EngineSound();
    }

    public virtual void FixedUpdate()
    {
        Sensors();
    }

    public virtual void GetSteer()
    {
        Transform aiPath = path[currentPathObj] as Transform;
        Vector3 relativeVector = transform.InverseTransformPoint(aiPath.position);
        // x / magnitude is the sine of the bearing to the waypoint, which keeps steering within
        // ±maxSteer. A waypoint at local (5,0,5) gives 0.71, and with maxSteer 15 the angle is
        // about 10.6.
        var newSteer = maxSteer * (relativeVector.x / relativeVector.magnitude);
        wheelFL.steerAngle = newSteer;
        wheelFR.steerAngle = newSteer;
        // At most one waypoint is passed per frame; after the last one the index wraps to 0, so
        // the route loops.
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
        // Speed comes from the rear-left wheel alone: radius 0.4 at 500 rpm gives
        // 6*0.4*500*60/1000 = 72, which is then rounded.
        currentSpeed = 6 * wheelRL.radius * wheelRL.rpm * 60 / 1000;
        currentSpeed = Mathf.Round(currentSpeed);
        // Inside a sector neither branch runs, so the torques set earlier stay in place.
        if (!(currentSpeed > topSpeed) && !inSector)
        {
            if (!reversing)
            {
                wheelRL.motorTorque = maxTorque;
                wheelRR.motorTorque = maxTorque;
            }
            else
            {
                wheelRL.motorTorque = -maxTorque;
                wheelRR.motorTorque = -maxTorque;
            }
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

    public virtual void Sensors()
    {

        flag = 0;
        float sensitivity = 0;
        Vector3 position;
        RaycastHit hit;
        Vector3 leftRayAngle = Quaternion.AngleAxis(
            frontSensorAngle, transform.up) * transform.forward;
        Vector3 rightRayAngle = Quaternion.AngleAxis(
            -frontSensorAngle, transform.up) * transform.forward;
        position = transform.position;
        position += transform.forward * frontSensorPoint;
        // The centre ray brakes only on a RoadBlock or Fences hit and adds nothing to flag. A miss
        // releases the brakes, and an untagged hit leaves them as they were.
        if (Physics.Raycast(position, transform.forward, out hit, SensorLenght))
        {
            if (hit.transform.tag == "RoadBlock" || hit.transform.tag == "Fences")
            {
                wheelRL.brakeTorque = decellarationSpeed;
                wheelRR.brakeTorque = decellarationSpeed;
                Debug.DrawLine(position, hit.point, Color.red);
            }
        }
        else
        {
            wheelRL.brakeTorque = 0;
            wheelRR.brakeTorque = 0;
        }
        // This sensor is offset to the car's right. A tagged straight hit counts and steers -1; if
        // the straight ray misses, any angled hit counts at -0.5 with no tag check.
        position += transform.right * frontSensorSideDist;
        if (Physics.Raycast(position, transform.forward, out hit, SensorLenght))
        {
            if (hit.transform.tag == "RoadBlock" || hit.transform.tag == "Fences")
            {
                flag++;
                sensitivity -= 1.0f;
                Debug.DrawLine(position, hit.point, Color.white);
            }
        }
        else if (Physics.Raycast(position, leftRayAngle, out hit, SensorLenght))
        {
            flag++;
            sensitivity -= 0.5f;
            Debug.DrawLine(position, hit.point, Color.white);
        }
        // The left sensor mirrors it with the tag check swapped: any straight hit gives +1, and a
        // tagged angled hit gives +0.5. Since each side adds one value at most, sensitivity stays
        // within -1..1.
        position = transform.position;
        position += transform.forward * frontSensorPoint;
        position -= transform.right * frontSensorSideDist;
        if (Physics.Raycast(position, transform.forward, out hit, SensorLenght))
        {
            flag++;
            sensitivity += 1.0f;
            Debug.DrawLine(position, hit.point, Color.white);
        }
        else if (Physics.Raycast(position, rightRayAngle, out hit, SensorLenght))
        {
            if (hit.transform.tag == "RoadBlock" || hit.transform.tag == "Fences")
            {
                flag++;
                sensitivity += 0.5f;
                Debug.DrawLine(position, hit.point, Color.white);
            }
        }
        if (Physics.Raycast(transform.position, transform.right, out hit, SideSensorLenght))
        {
            Debug.DrawLine(transform.position, hit.point, Color.white);
        }
        if (Physics.Raycast(transform.position, -transform.right, out hit, SideSensorLenght))
        {
            Debug.DrawLine(transform.position, hit.point, Color.white);
        }
        position = transform.position;
        position += transform.forward * frontSensorPoint;
        // When the sides cancel or neither counted, a tagged centre hit picks -1 or 1 from the
        // sign of the hit normal's world x. flag is untouched here, so this only steers if a side
        // sensor also counted.
        if (sensitivity == 0 && Physics.Raycast(position, transform.forward, out hit, SensorLenght))
        {
            if (hit.transform.tag == "RoadBlock" || hit.transform.tag == "Fences")
            {
                if (hit.normal.x < 0)
                {
                    sensitivity = -1;
                }
                else
                {
                    sensitivity = 1;
                }
                Debug.DrawLine(position, hit.point, Color.white);
            }
        }
        // AvoidSteer sets 50 times sensitivity, so -0.5 gives -25 and 1 gives 50. With flag at 0,
        // the wheels keep GetSteer's angle.
        if (flag != 0) AvoidSteer(sensitivity);
    }

    public virtual void AvoidSteer(float sensitivity)
    {
        wheelFL.steerAngle = 50 * sensitivity;
        wheelFR.steerAngle = 50 * sensitivity;
    }

    public virtual void reSpawn()
    {
        Transform firstPath = path[0] as Transform;
        Transform pathPosition;
        if (!(GetComponent<Rigidbody>().velocity.magnitude >= 2))
        {
            var rot = gameObject.transform.localEulerAngles;
            rot.z = 0;
            gameObject.transform.localEulerAngles = rot;
            reSpawnCounter += Time.deltaTime;
            // After reSpawnWait seconds below 2 units per second, the car jumps to the previous
            // waypoint, or to path[0] when the index is 0. Only position changes, and roll is
            // zeroed on each slow frame. The counter is cleared only here, so separate slow spells
            // add up.
            if (!(reSpawnCounter < reSpawnWait))
            {
                if (currentPathObj == 0)
                {
                    transform.position = firstPath.position;
                }
                else
                {
                    pathPosition = path[currentPathObj - 1] as Transform;
                    transform.position = pathPosition.position;
                }
                reSpawnCounter = 0;
            }
        }
    }

    public virtual void Main()
    {
    }
}
