/*
 * Spins the object about its local Y axis at 20 degrees per second, regardless of frame rate.
 */
using System;
using UnityEngine;

[Serializable]
public class rotator : MonoBehaviour
{
    public rotator()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        transform.Rotate(0F, Time.deltaTime * 20, 0F);
    }
    public virtual void Main()
    {
    }
}
