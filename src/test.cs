/*
 * Doubles the vertices of this object's mesh on a Loom worker thread, then assigns them back and
 * recalculates bounds on the main thread.
 */
using UnityEngine;

public class test : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //Mainn_thread

    void LoomScaleMesh(Mesh mesh, float scale)
    {
        // mesh.vertices returns a copy, so the worker edits a local array and the mesh stays
        // unchanged until the queued assignment.
        var vertices = mesh.vertices;

        Loom.RunAsync(() =>
        {
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = vertices[i] * scale;
            }

            Loom.QueueOnMainThread(() =>
            {
                mesh.vertices = vertices;
                // Bounds are recalculated after the assignment, so culling uses the scaled size.
                mesh.RecalculateBounds();
            });
        });
    }

    public void tests()
    {
        MeshFilter mr = GetComponent<MeshFilter>();
        LoomScaleMesh(mr.mesh, 2f);
    }
}
