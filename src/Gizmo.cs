/*
 * Draws editor gizmo spheres on the first ten meshes under Road Objects, at the midpoint of a
 * vertex pair every 100 vertices, the first red and the rest green.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour {

    void OnDrawGizmos() {
        Transform rob = transform.Find("Road Objects");

        for (int j = 0; j < 10; j++) {
            Mesh mesh = rob.GetChild(j).GetComponent<MeshFilter>().sharedMesh;
            Gizmos.color = Color.red;
            for (int i = 2; i < mesh.vertexCount; i += 100) {
                if (i > 2) Gizmos.color = Color.green;
                Gizmos.DrawSphere(Vector3.Lerp(mesh.vertices[i], mesh.vertices[i - 1], .5f), 1f);
            }
        }
    }
}
