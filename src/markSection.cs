using System;
using UnityEngine;

/// <summary>
/// One section of a skid mark kept by Skidmarks: where it lies, its edge points and tangent,
/// how dark it is, and the running number of the section it links back to (-1 for none).
/// </summary>
[System.Serializable]
public class markSection {
	public Vector3 pos;
	public Vector3 normal;
	public Vector4 tangent;
	public Vector3 posl;
	public Vector3 posr;
	public float intensity;
	public int lastIndex;
}
