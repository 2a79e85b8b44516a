/*
 * Acts as a trigger zone that brakes AI cars while they stay inside it. Each physics step an
 * "AI"-tagged collider is inside, the AICarScript on its root object is checked. If currentSpeed
 * is at least minCarSpeed, both rear wheels get maxBreakTorque and inSector is set; otherwise both
 * are released. isBreaking stays true inside, and leaving clears all of it.
 */
using System;
using UnityEngine;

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
        if (other.tag == "AI")
        {
            var speed = other.transform.root.GetComponent<AICarScript>().currentSpeed;
            // The negated test also brakes at exactly the limit: with minCarSpeed 20, speed 20
            // brakes and 19.9 releases.
            if (!(speed < minCarSpeed))
            {
                other.transform.root.GetComponent<AICarScript>().inSector = true;
                other.transform.root.GetComponent<AICarScript>().wheelRR.brakeTorque = maxBreakTorque;
                other.transform.root.GetComponent<AICarScript>().wheelRL.brakeTorque = maxBreakTorque;
            }
            else
            {
                other.transform.root.GetComponent<AICarScript>().inSector = false;
                other.transform.root.GetComponent<AICarScript>().wheelRR.brakeTorque = 0F;
                other.transform.root.GetComponent<AICarScript>().wheelRL.brakeTorque = 0F;
            }
            other.transform.root.GetComponent<AICarScript>().isBreaking = true;
        }
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (other.tag == "AI")
        {
            other.transform.root.GetComponent<AICarScript>().inSector = false;
            other.transform.root.GetComponent<AICarScript>().wheelRR.brakeTorque = 0F;
            other.transform.root.GetComponent<AICarScript>().wheelRL.brakeTorque = 0F;
            other.transform.root.GetComponent<AICarScript>().isBreaking = false;
        }
    }
    public virtual void Main()
    {
    }
}
