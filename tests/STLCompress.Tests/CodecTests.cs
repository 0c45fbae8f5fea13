/*
 * Round-trips meshes through the compress and decompress programs by way of the Meshes helpers and
 * checks that every input triangle comes back with its corners within delta/2, for OBJ, ASCII STL
 * and binary STL input and for meshes with handles, holes, lone triangles, unused vertices and a
 * vertex shared by two solids. Other tests drive the pieces directly: MeshLoader, the Edgebreaker
 * topology coder through both its stream and its array entry points, the KnownAngles predictor,
 * and ArithCoder segments packed back to back in one stream. Tests that touch the working
 * directory or Console.Out take the Meshes.WorkingDirectory lock, because both are process-wide.
 */
using System.Globalization;
using System.Text;
using Xunit;

namespace STLCompress.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void EncodesAnObjAndDecodesItWithinHalfDelta()
        {
            var (p, t) = Meshes.Sphere();
            var (dp, dt, size) = Meshes.RoundTrip("sphere.obj", Meshes.Obj(p, t), 0.001);
            // Equal vertex counts show that no vertex was dropped or written twice.
            Assert.Equal(p.Count, dp.Count);
            Meshes.AssertSame(p, t, dp, dt, 0.001);
            // 162 vertices of three doubles are 3888 bytes raw.
            Assert.True(size < 1000, $"{size} bytes");
        }

        [Fact]
        public void EncodesAsciiAndBinaryStl()
        {
            var (p, t) = Meshes.Octahedron();
            // The same octahedron is written twice, as ASCII STL text and as binary STL: an
            // 80-byte header, a uint32 facet count, then per facet a 12-byte normal, nine floats
            // and a 2-byte attribute.
            StringBuilder ascii = new StringBuilder("solid octahedron\n");
            MemoryStream binary = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(binary);
            // A binary header may begin with "solid", as an ASCII file does.
            bw.Write(Encoding.ASCII.GetBytes("solid octahedron".PadRight(80)));
            bw.Write((uint)t.Count);
            foreach (int[] tri in t)
            {
                ascii.Append("facet normal 0 0 0\nouter loop\n");
                // The normal is left as three zero floats, just as the ASCII facets say "0 0 0".
                bw.Write(new byte[12]);
                foreach (int v in tri)
                {
                    ascii.Append(string.Format(CultureInfo.InvariantCulture, "vertex {0} {1} {2}\n", p[v][0], p[v][1], p[v][2]));
                    // Octahedron coordinates are 0 and ±1, so the float cast loses nothing.
                    foreach (double c in p[v]) bw.Write((float)c);
                }
                ascii.Append("endloop\nendfacet\n");
                bw.Write((short)0);
            }
            ascii.Append("endsolid octahedron\n");

            var (ap, at, _) = Meshes.RoundTrip("ascii.stl", ascii.ToString(), 0.001);
            Meshes.AssertSame(p, t, ap, at, 0.001);
            // RoundTrip takes its content as a string, so the bytes travel as Base64 and binary:
            // true turns them back into bytes before writing.
            var (bp, bt, _) = Meshes.RoundTrip("binary.stl", Convert.ToBase64String(binary.ToArray()), 0.001, binary: true);
            Meshes.AssertSame(p, t, bp, bt, 0.001);
        }

        [Fact]
        public void MeshLoaderRejectsAFormatItHasNoReaderFor()
        {
            var (p, t) = Meshes.Octahedron();
            string dir = Directory.CreateTempSubdirectory().FullName;
            string stl = Path.Combine(dir, "a.stl"), ply = Path.Combine(dir, "a.ply");
            // An ASCII STL of the octahedron's eight facets, built inline from the same points and
            // triangles.
            File.WriteAllText(stl, "solid a\n" + string.Concat(t.Select(x => "facet normal 0 0 0\nouter loop\n" +
                string.Concat(x.Select(v => string.Format(CultureInfo.InvariantCulture, "vertex {0} {1} {2}\n", p[v][0], p[v][1], p[v][2]))) + "endloop\nendfacet\n")) + "endsolid a\n");
            File.WriteAllText(ply, "ply\n");
            MeshLoader loader = new MeshLoader { FileName = stl };
            loader.Execute();
            Assert.Equal(8, loader.Mesh.Triangles.Length);
            // The same loader is reused with only FileName changed, so the second Execute must
            // fail on the .ply extension alone.
            loader.FileName = ply;
            Assert.Throws<MveException>(() => loader.Execute());
        }

        [Fact]
        public void BothProgramsPrintTheirUsageWithoutArguments()
        {
            // Run swaps Console.Out, which every test shares, so it is called under the lock.
            lock (Meshes.WorkingDirectory)
            {
                // compress gets a file name but no delta, one argument short of its usage line.
                Assert.Contains("Usage: compress <filename> <delta>", Meshes.Run("compress", "mesh.obj"));
                Assert.Contains("Usage: decompress <filename>", Meshes.Run("decompress"));
            }
        }
    }

    /// <summary>
    /// Meshes that exercise the codec's topology cases: handles, holes, lone triangles and complex
    /// or unused vertices.
    /// </summary>
    public class CodecTests
    {
        static void AssertRoundTrip((List<double[]> p, List<int[]> t) mesh, double delta = 0.001)
        {
            var (dp, dt, _) = Meshes.RoundTrip("mesh.obj", Meshes.Obj(mesh.p, mesh.t), delta);
            Meshes.AssertSame(mesh.p, mesh.t, dp, dt, delta);
        }

        [Fact]
        public void TriangleBetweenTwoSplitsRecordsBothHandles()
        {
            AssertRoundTrip(Meshes.Plate());
        }

        [Fact]
        public void VerticesOnHoleBordersAreCodedOnce()
        {
            var (p, t) = Meshes.Sphere();
            // Indices are removed from highest to lowest so that each RemoveAt leaves the later
            // indices in the list still pointing at the intended triangles.
            foreach (int i in new[] { 300, 200, 120, 60, 5 }) t.RemoveAt(i);
            var (dp, dt, _) = Meshes.RoundTrip("holes.obj", Meshes.Obj(p, t), 0.001);
            Assert.Equal(p.Count, dp.Count);
            Meshes.AssertSame(p, t, dp, dt, 0.001);
        }

        [Fact]
        public void LoneTrianglesAtTheEndAreKept()
        {
            // Runs once with one lone triangle and once with two, each placed after the octahedron
            // so it ends the triangle list.
            for (int lone = 1; lone <= 2; lone++)
            {
                var (p, t) = Meshes.Octahedron();
                for (int i = 0; i < lone; i++)
                {
                    // Each lone triangle gets three fresh points at x = 3..4, then 5..6, so it
                    // shares nothing with the octahedron or with the other one.
                    p.Add(new double[] { 3 + 2 * i, 0, 0 });
                    p.Add(new double[] { 4 + 2 * i, 0, 0 });
                    p.Add(new double[] { 3 + 2 * i, 1, 0 });
                    t.Add(new[] { p.Count - 3, p.Count - 2, p.Count - 1 });
                }
                AssertRoundTrip((p, t));
            }
        }

        [Fact]
        public void TopologyDecodesFromArraysAsFromTheStream()
        {
            var (p, t) = Meshes.Plate();
            // One lone triangle is added to the plate so that the coded stream holds more than one
            // component.
            p.AddRange(new[] { new double[] { 20, 0, 0 }, new double[] { 21, 0, 0 }, new double[] { 20, 1, 0 } });
            t.Add(new[] { p.Count - 3, p.Count - 2, p.Count - 1 });
            MemoryStream ms = new MemoryStream();
            new EdgebreakerCompressor { OutputStream = ms }.Run(t.Select(x => new Triangle(x[0], x[1], x[2])).ToArray(), p.Count);
            ms.Position = 0;
            Triangle[] fromStream = new EdgebreakerDecompressor { InputStream = ms }.Run(false);

            // The stream is read again by hand in the order the decompressor reads it: an int32
            // component count, three arrays (handles, holes, hole starts), each an int32 length
            // followed by that many int32s, then the arithmetic-coded CLERS symbols.
            ms.Position = 0;
            BinaryReader br = new BinaryReader(ms);
            int components = br.ReadInt32();
            int[] Ints() => Enumerable.Range(0, br.ReadInt32()).Select(_ => br.ReadInt32()).ToArray();
            // The initialisers run left to right, so handles is read first, as the stream lays it
            // out.
            int[] handles = Ints(), holes = Ints(), holeStarts = Ints();
            char[] clers = new ArithCoder(ms).DecodeUnsigned().Select(s => (char)s).ToArray();
            Assert.NotEmpty(handles);
            // The array overload takes its arguments in a different order from the stream:
            // symbols, components, holes, hole starts, handles.
            Assert.Equal(fromStream, new EdgebreakerDecompressor().Run(clers, components, holes, holeStarts, handles));
        }

        [Fact]
        public void KnownAnglesDecodeWithThePTheEncoderStored()
        {
            var (p, t) = Meshes.Sphere();
            lock (Meshes.WorkingDirectory)
            {
                string old = Environment.CurrentDirectory;
                // loadTable reads its table from the current directory, so the test switches to
                // the build output, which holds the acos.bin file RoundTrip also copies.
                Environment.CurrentDirectory = AppContext.BaseDirectory;
                AcosHelper.loadTable();
                Environment.CurrentDirectory = old;
                string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "sphere.bin");
                TriangleMesh mesh = new TriangleMesh { Points = p.Select(v => new Point3D(v[0], v[1], v[2])).ToArray(), Triangles = t.Select(x => new Triangle(x[0], x[1], x[2])).ToArray() };
                new MeshCompressorEdgebreaker { PredictionFlavour = MeshCompressorEdgebreaker.predictionFlavour.KnownAngles, Delta = 0.001, Input = mesh, OutFileName = file }.Execute();
                // The decoder must be given the same prediction flavour as the encoder that wrote
                // the file.
                MeshDecompressorEdgebreaker decoder = new MeshDecompressorEdgebreaker { PredictionFlavour = MeshDecompressorEdgebreaker.predictionFlavour.KnownAngles, FileName = file };
                decoder.Execute();
                Meshes.AssertSame(p, t, decoder.Result.Points.Select(v => new[] { v.X, v.Y, v.Z }).ToList(), decoder.Result.Triangles.Select(x => new[] { x.V1, x.V2, x.V3 }).ToList(), 0.001);
            }
        }

        [Fact]
        public void UnusedAndComplexVerticesAreResolved()
        {
            var (p, t) = Meshes.Sphere();
            // The extra point at (5,5,5) is used by no triangle; AssertRoundTrip does not compare
            // point counts, so only the triangles must survive.
            p.Add(new double[] { 5, 5, 5 });
            AssertRoundTrip((p, t));

            // Two octahedra that share one vertex: the first's +x corner is the second's -x corner.
            var (p1, t1) = Meshes.Octahedron();
            var (p2, t2) = Meshes.Octahedron(2);
            // Octahedron(2) is centred at x = 2, so its point 1 lies at (1,0,0), where the first
            // one's point 0 is. Its other points are appended at 6..10, so map sends 0 to 6, 1 to
            // the shared 0, and 2..5 to 7..10.
            int[] map = { 6, 0, 7, 8, 9, 10 };
            p1.AddRange(p2.Where((v, i) => i != 1));
            t1.AddRange(t2.Select(x => x.Select(v => map[v]).ToArray()));
            AssertRoundTrip((p1, t1));
        }
    }

    public class ArithCoderTests
    {
        [Fact]
        public void SegmentsDecodeInOrderAndLeaveTheStreamAtTheirEnd()
        {
            // Values include zeros, small and large magnitudes of both signs and both int
            // extremes.
            int[] signed = { 0, 1, -1, 5, -300, 0, 0, 123456, int.MaxValue, int.MinValue, 0 };
            int[] clers = { 0, 0, 1, 2, 3, 4, 0, 9, 9 };
            MemoryStream ms = new MemoryStream();
            ArithCoder.encode(signed, ms);
            ArithCoder.encode(new int[0], ms);
            // The decoder returns only the first seven symbols, so the two 9s beyond the count of
            // 7 are not coded.
            new ArithCoder(ms).EncodeUnsigned(clers, 7);
            // A plain int after the three segments shows where the last decoder leaves the stream.
            new BinaryWriter(ms).Write(42);

            ms.Position = 0;
            Assert.Equal(signed, ArithCoder.decode(ms));
            // The empty segment still decodes as its own segment, and the next read starts after
            // it.
            Assert.Empty(ArithCoder.decode(ms));
            Assert.Equal(clers.Take(7), new ArithCoder(ms).DecodeUnsigned());
            Assert.Equal(42, new BinaryReader(ms).ReadInt32());
        }

        [Fact]
        public void RepeatedValuesCodeSmallerThanRawInts()
        {
            MemoryStream ms = new MemoryStream();
            // 4000 values cycling through -3..3 would take 16000 bytes as raw ints; the assertion
            // asks for less than one byte per value.
            ArithCoder.encode(Enumerable.Range(0, 4000).Select(i => i % 7 - 3).ToArray(), ms);
            Assert.True(ms.Length < 4000, $"{ms.Length} bytes");
        }
    }
}
