/*
 * Writes every point as a "v" line, then every triangle as an "f" line, to the file named by
 * FileName, which is mesh.obj in the working folder unless set.
 */
using System.Globalization;
using System.IO;

namespace STLCompress
{
    /// <summary>
    /// Writes a TriangleMesh as a Wavefront OBJ file: v lines, then 1-based f lines.
    /// </summary>
    public class ObjSaver
    {
        string fileName = "mesh.obj";

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public void Execute(TriangleMesh mesh)
        {
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                foreach (Point3D p in mesh.Points)
                {
                    sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "v {0:R} {1:R} {2:R}", p.X, p.Y, p.Z));
                }
                foreach (Triangle t in mesh.Triangles)
                {
                    // OBJ face indices start at 1 and Triangle indices start at 0, so each index
                    // is raised by one.
                    sw.WriteLine("f {0} {1} {2}", t.V1 + 1, t.V2 + 1, t.V3 + 1);
                }
            }
        }
    }
}
