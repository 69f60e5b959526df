/*
 * Lets shadowGenerator reshape this object's mesh into an arbitrary quad. warpToShape overwrites
 * the first four vertices, rebuilds the triangles (0,1,2) and (0,2,3), then refreshes the bounds.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
 
[Serializable]
public class shadow : MonoBehaviour
{
    public MeshFilter MF;
    public Mesh mesh;
    public void Awake()
    {
        MF = GetComponent(typeof(MeshFilter)) as MeshFilter;
        mesh = MF.mesh;
    }

    /// <summary>
    /// Each argument must be a boxed Vector3 or the cast throws, and the mesh needs at least four
    /// vertices.
    /// </summary>
    public virtual void warpToShape(object corner1, object corner2, object corner3, object corner4)
    {
        Vector3[] vertices = mesh.vertices;
        vertices[0] = ((Vector3)(corner1));
        vertices[1] = ((Vector3)(corner2));
        vertices[2] = ((Vector3)(corner3));
        vertices[3] = ((Vector3)(corner4));
        mesh.vertices = vertices;
        mesh.triangles = new int[] {
                0,
                1,
                2,
                0,
                2,
                3
            };
        mesh.RecalculateBounds();
    }
}
