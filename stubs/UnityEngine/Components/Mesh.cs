// Stand-in for Unity's UnityEngine.Mesh (not Unity's code): keeps its vertices, uvs, colours and
// triangles per sub-mesh, and computes its bounds; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private Color[] _colors = new Color[0];
        private List<int[]> _triangles = new List<int[]> { new int[0] };

        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int vertexCount
        {
            get { return _vertices.Length; }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])_colors.Clone(); }
            set { _colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        }

        public int subMeshCount
        {
            get { return _triangles.Count; }
            set
            {
                while (_triangles.Count < value)
                {
                    _triangles.Add(new int[0]);
                }
                if (value >= 1 && _triangles.Count > value)
                {
                    _triangles.RemoveRange(value, _triangles.Count - value);
                }
            }
        }

        public void SetTriangles(List<int> triangles, int submesh)
        {
            SetTriangles(triangles == null ? null : triangles.ToArray(), submesh);
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= _triangles.Count)
            {
                throw new IndexOutOfRangeException("Failed setting triangles. Submesh index is out of bounds.");
            }
            // Bounds are left as they were, and the indices are not checked against the vertex
            // count. Unity's SetTriangles recalculates bounds by default and rejects indices that
            // point past the vertices.
            _triangles[submesh] = triangles == null ? new int[0] : (int[])triangles.Clone();
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _uv = new Vector2[0];
            _colors = new Color[0];
            for (int i = 0; i < _triangles.Count; i++)
            {
                _triangles[i] = new int[0];
            }
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(_vertices[0], Vector3.zero);
            foreach (Vector3 v in _vertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

        public void MarkDynamic()
        {
        }
    }
}
