using System;
using UnityEngine;

/// <summary>
/// Trigger volume that slows computer cars by braking the rear wheels while they are faster than
/// minCarSpeed.
/// </summary>
[Serializable]
[AddComponentMenu("CarPhys/AIScripts/AIBrakeSector")]
public class AIBrakeSector : MonoBehaviour
{
    public float maxBreakTorque;

    public float minCarSpeed;

    public AIBrakeSector()
    {
    }

    public virtual void OnTriggerStay(Collider other)
    {
        // The tag is checked on the collider, but the AICarScript is looked up on the root, so the
        // car's root must carry that component.
        if (other.tag == "AI")
        {
            var _speed = (((AICarScript)other.transform.root.GetComponent(typeof(AICarScript))) as AICarScript).currentSpeed;
            // At or above minCarSpeed the rear wheels brake; below it brakes release, so speed
            // settles near the threshold.
            if (!(_speed < minCarSpeed))
            {
                (((AICarScript)other.transform.root.GetComponent(typeof(AICarScript))) as AICarScript).inSector = true;
                (((AICarScript)other.transform.root.GetComponent(typeof(AICarScript))) as AICarScript).wheelRR.brakeTorque = maxBreakTorque;
                (((AICarScript)other.transform.root.GetComponent(typeof(AICarScript))) as AICarScript).wheelRL.brakeTorque = maxBreakTorque;
            }
            else
            {
                (((AICarScript)other.transform.root.GetComponent(typeof(AICarScript))) as AICarScript).inSector = false;
                (((AICarScript)other.transform.root.GetComponent(typeof(AICarScript))) as AICarScript).wheelRR.brakeTorque = 0F;
                (((AICarScript)other.transform.root.GetComponent(typeof(AICarScript))) as AICarScript).wheelRL.brakeTorque = 0F;
            }
            (((AICarScript)other.transform.root.GetComponent(typeof(AICarScript))) as AICarScript).isBreaking = true;
        }
    }

    /// <summary>
    /// Leaving the sector clears all braking state so the car's own script resumes control.
    /// </summary>
    public virtual void OnTriggerExit(Collider other)
    {
        if (other.tag == "AI")
        {
            (((AICarScript)other.transform.root.GetComponent(typeof(AICarScript))) as AICarScript).inSector = false;
            (((AICarScript)other.transform.root.GetComponent(typeof(AICarScript))) as AICarScript).wheelRR.brakeTorque = 0F;
            (((AICarScript)other.transform.root.GetComponent(typeof(AICarScript))) as AICarScript).wheelRL.brakeTorque = 0F;
            (((AICarScript)other.transform.root.GetComponent(typeof(AICarScript))) as AICarScript).isBreaking = false;
        }
    }
    public virtual void Main()
    {
    }
}
