/*
 * Keeps a fixed ring buffer of skid mark sections and turns linked pairs of them into one mesh of
 * quads. Callers pass each returned index back as lastIndex to chain sections into a strip, and -1
 * starts a new strip. LateUpdate rebuilds the whole mesh only in frames after a section has been
 * added.
 */
using System;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Skidmarks : MonoBehaviour {
	/// <summary>
	/// This is the buffer capacity. Once it is full, each new section overwrites the oldest slot.
	/// </summary>
	public int maxMarks = 1024;
	public float groundOffset = 0.02f;
	public float minDistance = 0.1f;
	
	private int indexShift = 0;
	
	/// <summary>
	/// Counts every section ever added and never wraps, while slots are chosen with numMarks %
	/// maxMarks.
	/// </summary>
	private int numMarks = 0;
	private markSection[] skidmarks;
	private bool updated = false;
	
	public virtual void Awake () {
		skidmarks = new markSection[maxMarks];
		for (int i = 0; i < maxMarks; ++i) 
			skidmarks[i] = new markSection();
		MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
		if (filter.mesh == null)
			filter.mesh = new Mesh();
	}
	
	/// <summary>
	/// Intensity is capped at 1. A negative intensity stores nothing and returns -1.
	/// </summary>
	public virtual int AddSkidMark (Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex)  {
		if (intensity > 1)
			intensity = 1;
		if (intensity < 0)
			return -1;
		
		// For example, with maxMarks 1024 and numMarks 1030, this section goes into slot 6.
		markSection curr = skidmarks[numMarks % maxMarks];
		curr.pos = pos + normal * groundOffset;
		curr.normal = normal;
		curr.intensity = intensity;
		curr.lastIndex = lastIndex;
		if (lastIndex != -1) {
			markSection last = skidmarks[lastIndex % maxMarks];
			Vector3 dir = curr.pos - last.pos;
			// The cross product of the travel direction and the normal points sideways, and the
			// edge points sit half the width to either side.
			Vector3 lengthDir = Vector3.Cross(dir, normal).normalized;
			curr.posl = curr.pos + lengthDir * width * 0.5f;
			curr.posr = curr.pos - lengthDir * width * 0.5f;
			curr.tangent = new Vector4(lengthDir.x, lengthDir.y, lengthDir.z, 1);
			// A strip's first section had no neighbour when it was stored, so its edges and
			// tangent are set here from the current section.
			if (last.lastIndex == -1) {
				last.tangent = curr.tangent;
				last.posl = curr.pos + lengthDir * width * 0.5f;
				last.posr = curr.pos - lengthDir * width * 0.5f;
			}
		}
		
		++numMarks;
		updated = true;
		return numMarks - 1;
	}
	
	public virtual void LateUpdate ()  {
		if (!updated)
			return;
		updated = false;
		MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
		Mesh mesh = filter.mesh;
		mesh.Clear();
		
		int visibleMarks = 0;
		// A section is drawn only when its predecessor is still in the buffer. With maxMarks 1024
		// and numMarks 1100, lastIndex must be above 76.
		for (int i = 0; i < numMarks && i < maxMarks; ++i) {
			if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks)
				visibleMarks++;
		}
		// Each visible section adds four vertices and two triangles, which need six indices.
		Vector3[] vertices = new Vector3[visibleMarks * 4];
		Vector3[] normals = new Vector3[visibleMarks * 4];
		Vector4[] tangents = new Vector4[visibleMarks * 4];
		Color[] colors = new Color[visibleMarks * 4];
		Vector2[] uvs = new Vector2[visibleMarks * 4];
		int[] triangles = new int[visibleMarks * 6];
		
		visibleMarks = 0;
		for (int i = 0; i < numMarks && i < maxMarks; ++i) {
			if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks) {
				markSection curr = skidmarks[i];
				markSection last = skidmarks[curr.lastIndex % maxMarks];
				
				vertices[visibleMarks * 4 + 0] = last.posl;
				vertices[visibleMarks * 4 + 1] = last.posr;
				vertices[visibleMarks * 4 + 2] = curr.posl;
				vertices[visibleMarks * 4 + 3] = curr.posr;
				normals[visibleMarks * 4 + 0] = last.normal;
				normals[visibleMarks * 4 + 1] = last.normal;
				normals[visibleMarks * 4 + 2] = curr.normal;
				normals[visibleMarks * 4 + 3] = curr.normal;
				tangents[visibleMarks * 4 + 0] = last.tangent;
				tangents[visibleMarks * 4 + 1] = last.tangent;
				tangents[visibleMarks * 4 + 2] = curr.tangent;
				tangents[visibleMarks * 4 + 3] = curr.tangent;
				// Alpha rises from 0 for the oldest kept sections to 1 for the newest half. With
				// 1024 marks and numMarks 1100, a lastIndex of 332 gives (332-76)/(588-76) = 0.5.
				float alpha = Mathf.InverseLerp(numMarks - maxMarks, numMarks - maxMarks / 2, curr.lastIndex);
				colors[visibleMarks * 4 + 0] = new Color(0,0,0, last.intensity * alpha);
				colors[visibleMarks * 4 + 1] = new Color(0,0,0, last.intensity * alpha);
				colors[visibleMarks * 4 + 2] = new Color(0,0,0, curr.intensity * alpha);
				colors[visibleMarks * 4 + 3] = new Color(0,0,0, curr.intensity * alpha);
				uvs[visibleMarks * 4 + 0] = new Vector2(0, 0);
				uvs[visibleMarks * 4 + 1] = new Vector2(1, 0);
				uvs[visibleMarks * 4 + 2] = new Vector2(0, 1);
				uvs[visibleMarks * 4 + 3] = new Vector2(1, 1);
				// Triangles 0,2,1 and 2,3,1 together cover the quad between the previous and
				// current edge pairs.
				triangles[visibleMarks * 6 + 0] = visibleMarks * 4 + 0;
				triangles[visibleMarks * 6 + 1] = visibleMarks * 4 + 2;
				triangles[visibleMarks * 6 + 2] = visibleMarks * 4 + 1;
				triangles[visibleMarks * 6 + 3] = visibleMarks * 4 + 2;
				triangles[visibleMarks * 6 + 4] = visibleMarks * 4 + 3;
				triangles[visibleMarks * 6 + 5] = visibleMarks * 4 + 1;
				++visibleMarks;
			}
		}
		// Vertices are set before triangles so that the triangle indices refer to vertices the
		// cleared mesh already holds.
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.tangents = tangents;
		mesh.triangles = triangles;
		mesh.colors = colors;
		mesh.uv = uvs;
	}
}
