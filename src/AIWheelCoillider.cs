/*
 * Keeps this object on the wheel collider's contact point each frame. A ray cast down from the
 * collider over radius plus suspensionDistance places it one radius above the ground hit; on a
 * miss, it hangs at full suspension travel below the collider.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("CarPhys/AIScripts/AIWheelCollider")]
public class AIWheelCoillider : MonoBehaviour
{
    public WheelCollider myWheelCollider;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        RaycastHit hit;
        Vector3 result;
        if (Physics.Raycast(myWheelCollider.transform.position, -myWheelCollider.transform.up, out hit, myWheelCollider.radius + myWheelCollider.suspensionDistance))
            result = hit.point + myWheelCollider.transform.up * myWheelCollider.radius;
        else
            result = myWheelCollider.transform.position - myWheelCollider.transform.up * myWheelCollider.suspensionDistance;
        transform.position = result;
    }

    public virtual void Main()
    {
    }
}
