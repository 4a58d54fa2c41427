/*
 * Turns a list of CarpetPoints into a flat strip mesh. Each point adds two vertices, half of
 * CarpetWidth to either side along the direction given by its EulerAngles.y. Each consecutive pair
 * of points is joined into two triangles. The mesh is rebuilt from scratch on every call and
 * assigned to the MeshFilter fetched in Start.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public struct CarpetPoint
{
    public Vector3 Position;
    public Vector3 EulerAngles;

    public CarpetPoint(Vector3 position, Vector3 eulerAngles)
    {
        Position = position;
        EulerAngles = eulerAngles;
    }
}

[ExecuteInEditMode]
public class CarpetRenderer : MonoBehaviour
{
    public float CarpetWidth = 1;

    public List<CarpetPoint> Points;

    Vector3[] _verts = new Vector3[4];
    private MeshFilter _meshFilter;
    private Mesh _mesh;

    // Use this for initialization
    void Start()
    {
        _meshFilter = GetComponent<MeshFilter>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void GenerateCarpet(List<CarpetPoint> points)
    {
        // A new Mesh is made on every call, which happens every physics step, so the last one is
        // freed.
        if (_mesh != null)
        {
            Destroy(_mesh);
        }
        Mesh m = new Mesh();
        m.name = "Carpet";

        _verts = new Vector3[points.Count * 2];

        for (int i = 0; i < points.Count; i++)
        {
            _verts[i * 2] = points[i].Position - new Vector3(Mathf.Sin(points[i].EulerAngles.y * Mathf.Deg2Rad), 0, Mathf.Cos(points[i].EulerAngles.y * Mathf.Deg2Rad)) * CarpetWidth / 2;
            _verts[i * 2 + 1] = points[i].Position + new Vector3(Mathf.Sin(points[i].EulerAngles.y * Mathf.Deg2Rad), 0, Mathf.Cos(points[i].EulerAngles.y * Mathf.Deg2Rad)) * CarpetWidth / 2;
        }

        m.vertices = _verts;

        int[] tris = new int[6 * points.Count];

        if (tris.Length >= 5)
        {
            // Quad k uses vertices 2k to 2k+3, because i/3 steps by 2. Stopping at i + 6 < length
            // leaves the last six indices at 0, which form zero-area triangles. For example, 3
            // points give 6 vertices and 18 indices, filled as 0-1-2/2-1-3 and 2-3-4/4-3-5.
            for (int i = 0; i + 6 < tris.Length; i += 6)
            {
                tris[i] = i / 3;
                tris[i + 1] = i / 3 + 1;
                tris[i + 2] = i / 3 + 2;

                tris[i + 3] = i / 3 + 2;
                tris[i + 4] = i / 3 + 1;
                tris[i + 5] = i / 3 + 3;
            }
        }

        m.triangles = tris;

        _meshFilter.mesh = m;
        _mesh = m;
    }
}
