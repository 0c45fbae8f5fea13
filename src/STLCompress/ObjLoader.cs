using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace STLCompress
{
    /// <summary>
    /// Reads the vertices (v) and faces (f) of a Wavefront OBJ file into a TriangleMesh.
    /// </summary>
    public class ObjLoader
    {
        public TriangleMesh Execute(string fileName)
        {
            List<Point3D> points = new List<Point3D>();
            List<Triangle> triangles = new List<Triangle>();
            char[] separators = { ' ', '\t' };

            foreach (string rawLine in File.ReadLines(fileName))
            {
                string[] parts = rawLine.Trim().Split(separators, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    continue;

                if (parts[0] == "v")
                {
                    points.Add(new Point3D(double.Parse(parts[1], CultureInfo.InvariantCulture),
                        double.Parse(parts[2], CultureInfo.InvariantCulture),
                        double.Parse(parts[3], CultureInfo.InvariantCulture)));
                }
                else if (parts[0] == "f")
                {
                    // "a", "a/b" and "a/b/c" give the vertex a; negative indices count back from
                    // the last vertex read. Polygons are fanned around their first vertex.
                    int[] face = new int[parts.Length - 1];
                    for (int i = 1; i < parts.Length; i++)
                    {
                        int index = int.Parse(parts[i].Split('/')[0], CultureInfo.InvariantCulture);
                        face[i - 1] = index < 0 ? points.Count + index : index - 1;
                    }
                    for (int i = 2; i < face.Length; i++)
                        triangles.Add(new Triangle(face[0], face[i - 1], face[i]));
                }
            }

            TriangleMesh mesh = new TriangleMesh();
            mesh.Points = points.ToArray();
            mesh.Triangles = triangles.ToArray();
            return mesh;
        }
    }
}
