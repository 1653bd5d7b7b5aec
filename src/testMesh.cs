/*
 * Wobbles a mesh each frame by shifting its leading vertices by 0.1 in x and z. The direction
 * reverses when the frame counter j passes 10 or -10, so j swings between -11 and 11.
 */
using UnityEngine;

public class testMesh : MonoBehaviour {
    int j;
    public bool goLeft = true;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        Mesh mesh = GetComponent<MeshFilter>().mesh;

        Vector3[] vertices = mesh.vertices;
        Vector3[] normals = mesh.normals;

        // With 100 normals the bound is about 25.6, so vertices 0 to 25 move.
        for (int i = 0; i < normals.Length / 3.9f; i++)
        {
            if (goLeft)
                vertices[i] += new Vector3(0.1f, 0, 0.1f);
            else
                vertices[i] -= new Vector3(0.1f, 0, 0.1f);
        }
        if (goLeft)
            j++;
        else j--;
        Debug.Log(j);
        if (j > 10)
            goLeft = false;
        else if (j < -10)
            goLeft = true;

        mesh.vertices = vertices;
    }
}
