using System;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Update run in the editor as well, keeping thisRight and thisLeft
/// exclusive while editing.
/// </summary>
[Serializable]
[ExecuteInEditMode]
public class AICarDetector : MonoBehaviour
{
    public bool thisRight;

    public bool thisLeft;

    public bool turnLeft;

    public bool turnRight;

    public AICarDetector()
    {
    }

    public virtual void Update()
    {
        // If both are set, the first check wins: it clears thisLeft, so only thisRight stays true.
        if (thisRight)
        {
            thisLeft = false;
            thisRight = true;
        }
        if (thisLeft)
        {
            thisRight = false;
            thisLeft = true;
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.collider.tag == "Car")
        {
        }
    }
    public virtual void Main()
    {
    }
}
