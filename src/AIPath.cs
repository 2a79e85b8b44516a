/*
 * Draws the AI route in the editor as gizmo lines whenever OnDrawGizmos is called. Each call
 * rebuilds path from this object's transforms, then joins consecutive entries with lines in
 * rayColor.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
[AddComponentMenu("CarPhys/AIScripts/AIPath")]
public class AIPath : MonoBehaviour
{
    public Array path = new Array();

    public Color rayColor = Color.white;

    public virtual void OnDrawGizmos()
    {
        Gizmos.color = rayColor;
        // Rebuilding on every call makes added, removed or reordered waypoints show up without a
        // separate refresh step.
        path = new Array();
        Array array = (Array)transform.GetComponentsInChildren(typeof(Transform));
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
        // This second pass matches only this object itself, which GetComponentsInChildren also
        // returns, and appends it once more after the children.
        Transform transform2;
        System.Collections.IEnumerator enumerator2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(array);
        while (enumerator2.MoveNext())
        {
            object current2 = enumerator2.Current;
            if (!(current2 is Transform)) current2 = Boo.Lang.Runtime.RuntimeServices.Coerce(current2, typeof(Transform));
            transform2 = (Transform)current2;
            if (transform2 == transform)
            {
                path.Add(transform2);
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, transform2);
            }
        }
        // Draws from i-1 to i, so the last segment closes the route back at this object.
        for (int i = 0; i < path.length; i++)
        {
            Transform aiPath = path[i] as Transform;
            Vector3 pos1 = aiPath.position;
            // Entry 0 has no predecessor, so n entries give n-1 lines: the root, three children
            // and the root again make five entries and four lines.
            if (i > 0)
            {
                Transform aiPath2 = path[i - 1] as Transform;
                Vector3 pos2 = aiPath2.position;
                Gizmos.DrawLine(pos2, pos1);
            }
        }
    }

    public virtual void Main()
    {
    }
}
