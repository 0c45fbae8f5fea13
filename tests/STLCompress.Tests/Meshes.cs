/*
 * Builds test meshes, writes and reads them as OBJ text, runs the compress and decompress programs
 * in process, and compares a decoded mesh with its input. RoundTrip ties these together: in a
 * fresh temporary directory that holds acos.bin it writes the input file, runs compress with the
 * file name and delta, runs decompress on the name plus ".bin", then parses the mesh.obj it leaves
 * behind. Run swaps Console.Out to capture a program's output, and RoundTrip also changes the
 * current directory, so callers serialise both through the WorkingDirectory lock. The mesh
 * builders return lists of three-double points and of zero-based vertex-index triples.
 */
using System.Globalization;
using System.Reflection;
using System.Text;
using Xunit;

namespace STLCompress.Tests
{
    /// <summary>
    /// Makes test meshes, runs the two programs' Main as their command lines do, and compares the
    /// decoded mesh with the input.
    /// </summary>
    public static class Meshes
    {
        // Both programs read acos.bin from the working directory, so the tests run one at a time.
        public static readonly object WorkingDirectory = new object();

        public static string Run(string program, params string[] args)
        {
            // The program is found by assembly name and its entry point called with the arguments
            // as one string[] parameter, as a command line passes them.
            MethodInfo main = Assembly.Load(program).EntryPoint;
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                main.Invoke(null, new object[] { args });
            }
            finally
            {
                // Console.Out is restored in finally, so a Main that throws (reaching the caller
                // wrapped in TargetInvocationException) does not leave later output captured.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// Encodes file with compress, decodes file.bin with decompress and returns mesh.obj, all in
        /// a fresh working directory that holds acos.bin.
        /// </summary>
        public static (List<double[]> points, List<int[]> triangles, long binSize) RoundTrip(string name, string content, double delta, bool binary = false)
        {
            lock (WorkingDirectory)
            {
                string dir = Directory.CreateTempSubdirectory().FullName;
                // Every round trip gets its own directory, so files from one test are never read
                // by another.
                File.Copy(Path.Combine(AppContext.BaseDirectory, "acos.bin"), Path.Combine(dir, "acos.bin"));
                string old = Environment.CurrentDirectory;
                Environment.CurrentDirectory = dir;
                try
                {
                    if (binary) File.WriteAllBytes(name, Convert.FromBase64String(content));
                    else File.WriteAllText(name, content);
                    // The invariant culture keeps the decimal point, so 0.001 reaches compress as
                    // "0.001" whatever the machine's locale.
                    Run("compress", name, delta.ToString(CultureInfo.InvariantCulture));
                    Run("decompress", name + ".bin");
                    var decoded = ReadObj(File.ReadAllText("mesh.obj"));
                    // The compressed file's size is returned so tests can check the compression
                    // ratio.
                    return (decoded.points, decoded.triangles, new FileInfo(name + ".bin").Length);
                }
                finally
                {
                    Environment.CurrentDirectory = old;
                }
            }
        }

        public static (List<double[]> points, List<int[]> triangles) ReadObj(string text)
        {
            var points = new List<double[]>();
            var triangles = new List<int[]>();
            foreach (string line in text.Split('\n'))
            {
                string[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Only lines of exactly four tokens whose first is "v" or "f" are kept; every
                // other line is skipped.
                if (p.Length == 4 && p[0] == "v") points.Add(p.Skip(1).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray());
                // OBJ face indices count from 1, so each is shifted down to the zero-based indices
                // the builders use.
                if (p.Length == 4 && p[0] == "f") triangles.Add(p.Skip(1).Select(s => int.Parse(s) - 1).ToArray());
            }
            return (points, triangles);
        }

        public static string Obj(List<double[]> points, List<int[]> triangles)
        {
            StringBuilder sb = new StringBuilder();
            foreach (double[] v in points) sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}", v[0], v[1], v[2]));
            // Written back as 1-based indices, the inverse of ReadObj.
            foreach (int[] t in triangles) sb.AppendLine($"f {t[0] + 1} {t[1] + 1} {t[2] + 1}");
            return sb.ToString();
        }

        /// <summary>
        /// Asserts that the decoded mesh has the input's triangles, with the same winding up to
        /// rotation, every used vertex within delta/2 of its place.
        /// </summary>
        public static void AssertSame(List<double[]> points, List<int[]> triangles, List<double[]> decodedPoints, List<int[]> decodedTriangles, double delta)
        {
            Assert.Equal(triangles.Count, decodedTriangles.Count);
            // The tolerance is delta/2 with a relative slack of 1e-9, so a coordinate that lands
            // exactly on the half-step bound is not failed by floating-point rounding.
            double tolerance = delta / 2 * (1 + 1e-9);
            bool Near(double[] a, double[] b) => Enumerable.Range(0, 3).All(k => Math.Abs(a[k] - b[k]) <= tolerance);
            // used marks decoded triangles already matched, so two input triangles cannot both
            // claim one decoded triangle. With equal counts, matching every input triangle pairs
            // the two lists one to one.
            bool[] used = new bool[decodedTriangles.Count];
            foreach (int[] t in triangles)
            {
                // Tries the three rotations r of each unused decoded triangle: input corner k is
                // compared with decoded corner (k + r) % 3. Input (a,b,c) matches decoded (b,c,a)
                // at r = 2, since k = 0 reads index 2 (a), k = 1 reads index 0 (b) and k = 2 reads
                // index 1 (c). Reflections are never tried, so a reversed winding fails. The
                // matching is greedy, taking the first decoded triangle that fits.
                int match = Enumerable.Range(0, decodedTriangles.Count).FirstOrDefault(i => !used[i] && Enumerable.Range(0, 3).Any(r =>
                    Enumerable.Range(0, 3).All(k => Near(points[t[k]], decodedPoints[decodedTriangles[i][(k + r) % 3]]))), -1);
                Assert.True(match >= 0, $"triangle {t[0]} {t[1]} {t[2]} not decoded within delta/2");
                used[match] = true;
            }
        }

        public static (List<double[]>, List<int[]>) Octahedron(double x = 0)
        {
            // Six corners at ±1 on each axis around (x,0,0), and eight faces. The first face,
            // (1,0,0), (0,1,0), (0,0,1), has normal (1,1,1), pointing away from the centre.
            var p = new List<double[]> { new[] { x + 1, 0, 0.0 }, new[] { x - 1, 0, 0.0 }, new[] { x, 1, 0.0 }, new[] { x, -1, 0.0 }, new[] { x, 0, 1.0 }, new[] { x, 0, -1.0 } };
            var t = new List<int[]> { new[] { 0, 2, 4 }, new[] { 2, 1, 4 }, new[] { 1, 3, 4 }, new[] { 3, 0, 4 }, new[] { 2, 0, 5 }, new[] { 1, 2, 5 }, new[] { 3, 1, 5 }, new[] { 0, 3, 5 } };
            return (p, t);
        }

        /// <summary>
        /// Unit sphere: an icosahedron with each triangle split in four, twice (162 vertices, 320
        /// triangles).
        /// </summary>
        public static (List<double[]>, List<int[]>) Sphere()
        {
            double g = (1 + Math.Sqrt(5)) / 2;
            var p = new List<double[]>();
            // The twelve icosahedron corners are the cyclic placements of (0, ±1, ±g) with g the
            // golden ratio, each scaled onto the unit sphere.
            foreach (var v in new (double, double, double)[] { (-1, g, 0), (1, g, 0), (-1, -g, 0), (1, -g, 0), (0, -1, g), (0, 1, g), (0, -1, -g), (0, 1, -g), (g, 0, -1), (g, 0, 1), (-g, 0, -1), (-g, 0, 1) })
                p.Add(Unit(new[] { (double)v.Item1, v.Item2, v.Item3 }));
            int[] f = { 0, 11, 5, 0, 5, 1, 0, 1, 7, 0, 7, 10, 0, 10, 11, 1, 5, 9, 5, 11, 4, 11, 10, 2, 10, 7, 6, 7, 1, 8,
                3, 9, 4, 3, 4, 2, 3, 2, 6, 3, 6, 8, 3, 8, 9, 4, 9, 5, 2, 4, 11, 6, 2, 10, 8, 6, 7, 9, 8, 1 };
            var t = Enumerable.Range(0, 20).Select(i => new[] { f[3 * i], f[3 * i + 1], f[3 * i + 2] }).ToList();
            for (int s = 0; s < 2; s++)
            {
                // A new midpoint table for each pass, keyed by the edge's endpoints in ascending
                // order, so the two triangles on an edge share one midpoint vertex and the mesh
                // stays closed. Counts go from 12 to 42 to 162 vertices.
                var mid = new Dictionary<(int, int), int>();
                int Mid(int a, int b)
                {
                    var key = (Math.Min(a, b), Math.Max(a, b));
                    if (!mid.TryGetValue(key, out int m))
                    {
                        // A midpoint is the normalised sum of its endpoints, so it lies on the
                        // unit sphere.
                        p.Add(Unit(new[] { p[a][0] + p[b][0], p[a][1] + p[b][1], p[a][2] + p[b][2] }));
                        mid[key] = m = p.Count - 1;
                    }
                    return m;
                }
                t = t.SelectMany(x =>
                {
                    int ab = Mid(x[0], x[1]), bc = Mid(x[1], x[2]), ca = Mid(x[2], x[0]);
                    // Each triangle becomes three corner triangles and a middle one, all in the
                    // parent's winding, so 20 triangles become 80, then 320.
                    return new[] { new[] { x[0], ab, ca }, new[] { x[1], bc, ab }, new[] { x[2], ca, bc }, new[] { ab, bc, ca } };
                }).ToList();
            }
            return (p, t);
        }

        static double[] Unit(double[] v)
        {
            double l = Math.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
            return new[] { v[0] / l, v[1] / l, v[2] / l };
        }

        /// <summary>
        /// A closed 9 x 9 plate, one unit thick, with 16 square holes through it (genus 16).
        /// </summary>
        public static (List<double[]>, List<int[]>) Plate()
        {
            // The grid is 10 x 10 points on two layers, k = 0 below and k = 1 on top: 200 points.
            const int n = 9;
            var p = new List<double[]>();
            for (int k = 0; k < 2; k++)
                for (int i = 0; i <= n; i++)
                    for (int j = 0; j <= n; j++)
                        p.Add(new double[] { i, j, k });
            // Point index for grid (i, j) on layer k, e.g. V(2,3,1) = (1*10 + 2)*10 + 3 = 123.
            int V(int i, int j, int k) => (k * (n + 1) + i) * (n + 1) + j;
            // Cells whose i and j are both odd and below 8 are holes: i and j each from {1,3,5,7},
            // 16 cells.
            bool Hole(int i, int j) => i % 2 == 1 && j % 2 == 1 && i < n - 1 && j < n - 1;
            var t = new List<int[]>();
            // Side wall below the top edge a -> b, on the side where that edge runs a -> b.
            void Wall((int i, int j) a, (int i, int j) b)
            {
                t.Add(new[] { V(a.i, a.j, 1), V(b.i, b.j, 1), V(b.i, b.j, 0) });
                t.Add(new[] { V(a.i, a.j, 1), V(b.i, b.j, 0), V(a.i, a.j, 0) });
            }
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                {
                    var c = new[] { (i, j), (i + 1, j), (i + 1, j + 1), (i, j + 1) };
                    if (Hole(i, j))
                    {
                        // A hole cell gets no top or bottom faces, only four walls along its
                        // sides, walked in the cell's corner order.
                        for (int e = 0; e < 4; e++) Wall(c[e], c[(e + 1) % 4]);
                        continue;
                    }
                    // Top faces are wound one way and the bottom faces below them the opposite
                    // way, so the two layers face away from each other.
                    t.Add(new[] { V(i, j, 1), V(i + 1, j, 1), V(i + 1, j + 1, 1) });
                    t.Add(new[] { V(i, j, 1), V(i + 1, j + 1, 1), V(i, j + 1, 1) });
                    t.Add(new[] { V(i, j, 0), V(i + 1, j + 1, 0), V(i + 1, j, 0) });
                    t.Add(new[] { V(i, j, 0), V(i, j + 1, 0), V(i + 1, j + 1, 0) });
                }
            // The outer border runs (0,0) to (9,0) to (9,9) to (0,9) and back, 36 points with each
            // corner listed once.
            var border = Enumerable.Range(0, n).Select(i => (i, 0)).Concat(Enumerable.Range(0, n).Select(j => (n, j)))
                .Concat(Enumerable.Range(0, n).Select(i => (n - i, n))).Concat(Enumerable.Range(0, n).Select(j => (0, n - j))).ToList();
            // Border walls take each edge reversed, border[e + 1] to border[e], the opposite of
            // the direction the hole walls walk their cell sides.
            for (int e = 0; e < border.Count; e++) Wall(border[(e + 1) % border.Count], border[e]);
            return (p, t);
        }
    }
}
