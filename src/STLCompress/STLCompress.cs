/*
 * Reads binary and text STL triangle meshes into an indexed DataSet, writes a TriangleMesh back
 * out as binary STL, maps doubles to integers on a uniform grid, and defines a four-index
 * tetrahedron record. Both readers collect each triangle as three vertex numbers, merging corners
 * whose Point3D values compare equal into one shared number. Only after the whole file is parsed
 * do they size a DataSet by the vertex and triangle counts and fill it. The binary saver writes an
 * 80-byte header, a triangle count and 50-byte records, the same layout the binary reader walks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;

namespace STLCompress
{
    /// <summary>
    /// Maps a value to the integer number of steps of size delta nearest to it, and back; Quantize
    /// and Restore are inverses only up to the rounding error of at most delta/2.
    /// </summary>
    public class UniformQuantizer : IQuantizer
    {
        /// <summary>
        /// Cached 1/delta so Quantize multiplies instead of dividing; it has to be refreshed
        /// whenever delta changes.
        /// </summary>
        double invDelta;

        public double Delta
        {
            get { return delta; }
        }
        double delta = 1;

        /// <summary>
        /// A delta of zero would make invDelta infinite, so callers are expected to pass a non-zero
        /// step.
        /// </summary>
        public UniformQuantizer(double delta)
        {
            this.delta = delta;
            invDelta = 1.0/delta;
        }

        
        /// <summary>
        /// Writes only delta as an 8-byte double; invDelta is not stored because Deserialize
        /// recomputes it.
        /// </summary>
        public void Serialize(System.IO.Stream s)
        {
            BinaryWriter wr = new BinaryWriter(s);
            wr.Write(delta);
        }

        /// <summary>
        /// Must read from the stream position where Serialize wrote, since it consumes exactly one
        /// 8-byte double.
        /// </summary>
        public void Deserialize(System.IO.Stream s)
        {
            BinaryReader br = new BinaryReader(s);
            delta = br.ReadDouble();
            // Without this line Quantize would keep using the inverse of the old delta.
            invDelta = 1.0 / delta;
        }

        public int Quantize(double v)
        {
            // Math.Round defaults to round-half-to-even; e.g. delta 0.01, v 1.237 gives 123.7,
            // which becomes 124. v/delta must fit in an int for the cast to be meaningful.
            int q = (int)Math.Round(v * invDelta);
            return q;
        }

        /// <summary>
        /// Continuing the example, 124 * 0.01 gives about 1.24.
        /// </summary>
        public double Restore(int q)
        {
            double v = q * delta;
            return v;
        }

        /// <summary>
        /// Round trip that snaps v to the nearest grid value, e.g. 1.237 becomes about 1.24 with
        /// delta 0.01.
        /// </summary>
        public double QR(double v)
        {
            return Restore(Quantize(v));
        }
    }

    /// <summary>
    /// Parses binary STL: an 80-byte header, a 32-bit triangle count, then per triangle a 12-byte
    /// normal, three 12-byte float corners and a 2-byte attribute, 50 bytes in all.
    /// </summary>
    public class ReaderBinStl
    {
        #region Promenne

        private ArrayList cellNormalsArray = new ArrayList();   // normaly trojuhelniku
        private ArrayList cellArray = new ArrayList();          // vsechny trojuhelniky

        // hashovaci tabulka pro vrcholy - klic je vertex, data je cislo vertexu od nuly pro ten vertex (ulozi je delam mrizku s indexovanymi vrcholi)
        private Dictionary<Point3D, int> verticesHash = new Dictionary<Point3D, int>();

        /// <summary>
        /// Also serves as the next free vertex number, so it grows by one each time an unseen
        /// corner is added.
        /// </summary>
        private int numberOfCells;
        private int numberOfVertices;

        private DataSet dataSet;
       
        #endregion

        /// <summary>
        /// Numbers vertices in first-seen order while reading, then hands all triangles and
        /// vertices to a freshly sized DataSet.
        /// </summary>
        public DataSet ReadFile(string fileName)
        {
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            BinaryReader binReader = new BinaryReader(fs);

            try
            {
                // Skips the 80-byte header without interpreting it; the count starts at byte 80.
                binReader.BaseStream.Position = 80;
                // The count is read as unsigned and cast to int, and it alone decides how many
                // 50-byte records are read.
                numberOfCells = (int)binReader.ReadUInt32();

                for (int cellsCounter = 0; cellsCounter < numberOfCells; cellsCounter++)
                {
                    ReadTriangleNormal(binReader);
                    ReadTriangleVertex(binReader);
                    // Skips the 2-byte attribute so the next record starts on its 50-byte
                    // boundary.
                    binReader.BaseStream.Position += 2;
                }
            }
            catch
            {
                // The stream position at failure locates the bad record; e.g. a file truncated
                // inside the first record reports a byte between 84 and 134.
                long pos = binReader.BaseStream.Position;

                fs.Close();
                throw new MveException(typeof(MeshLoader), "Error in input file on byte " + pos + ".");
            }

            fs.Close();
            // The DataSet can only be sized here, once all triangles are read and every distinct
            // corner has been counted.
            dataSet = new DataSet(numberOfVertices, numberOfCells);

            try
            {
                writeDataToDataSet();
            }
            catch
            {
                binReader.Close();
                throw new MveException(typeof(MeshLoader), "Unexpected error in input file. Check input file structure.");
            }
            return dataSet;
        }

        private void ReadTriangleNormal(BinaryReader binReader)
        {
            // The stored normal is skipped rather than read; only corner positions are kept.
            binReader.BaseStream.Position += 12;
        }

        /// <summary>
        /// Reads 36 bytes, nine floats in x, y, z order for each of the three corners, and stores
        /// the triangle as vertex numbers.
        /// </summary>
        private void ReadTriangleVertex(BinaryReader binReader)
        {
            Point3D P1 = new Point3D(binReader.ReadSingle(), binReader.ReadSingle(), binReader.ReadSingle());
            Point3D P2 = new Point3D(binReader.ReadSingle(), binReader.ReadSingle(), binReader.ReadSingle());
            Point3D P3 = new Point3D(binReader.ReadSingle(), binReader.ReadSingle(), binReader.ReadSingle());

            Triangle T;

            // Corners equal to earlier ones reuse their numbers, so shared corners become shared
            // vertices.
            T = StoreVertexAndGetTriangle(P1, P2, P3);

            cellArray.Add(T);
        }

        // ulozim vrcholy a serancovy index (0...n-1, kde n je pocet vsech vrcholu)
        private Triangle StoreVertexAndGetTriangle(Point3D vertex1, Point3D vertex2, Point3D vertex3)
        {
            /*
             * Point3D duplicates are not allowed !!!
             */

            Triangle T = new Triangle(0, 0, 0);

            // The first triangle's corners are added with Add and are not looked up first, unless
            // two of them are equal; then the lookups below number them.
            if (numberOfVertices == 0 && !vertex1.Equals(vertex2) && !vertex1.Equals(vertex3) && !vertex2.Equals(vertex3))
            {
                // first vertex
                verticesHash.Add(vertex1, 0);
                verticesHash.Add(vertex2, 1);
                verticesHash.Add(vertex3, 2);
                numberOfVertices = 3;
                T.V1 = 0;
                T.V2 = 1;
                T.V3 = 2;
                return T;
            }

            // Each corner is looked up in turn; an unseen one takes numberOfVertices as its
            // number. Example: after (A,B,C) got 0,1,2, triangle (B,C,D) gets 1,2,3 and the count
            // becomes 4.
            int number = 0;
            if (verticesHash.TryGetValue(vertex1, out number))
            {
                T.V1 = number;                
            }
            else
            {
                verticesHash.Add(vertex1, numberOfVertices);
                T.V1 = numberOfVertices;
                numberOfVertices++;                
            }

            if (verticesHash.TryGetValue(vertex2, out number))
            {
                T.V2 = number;                
            }
            else
            {                
                verticesHash.Add(vertex2, numberOfVertices);
                T.V2 = numberOfVertices;
                numberOfVertices++;                
            }

            if (verticesHash.TryGetValue(vertex3, out number))
            {
                T.V3 = number;                
            }
            else
            {                
                verticesHash.Add(vertex3, numberOfVertices);
                T.V3 = numberOfVertices;
                numberOfVertices++;                
            }
            // A triangle with two equal corners keeps the repeated number twice, e.g. (A,A,B)
            // becomes (n,n,m).
            return T;
        }

        // zapise data do pole pro vrcholy a bunek
        private void writeDataToDataSet()
        {
            int i = 0;
            // Each vertex is placed by its stored number, so the dictionary's enumeration order
            // does not matter.
            foreach (Point3D p in verticesHash.Keys)
            {
                dataSet.AddVertex(verticesHash[p], p);
            }

            i = 0;
            // Triangles keep their file order, numbered from zero.
            foreach (Triangle T in cellArray)
            {
                dataSet.AddTriangle(i, T);
                i++;
            }
        }
    }

    /// <summary>
    /// Parses text STL line by line: each "facet normal" line adds a normal, and each "outer loop"
    /// line is followed by exactly three vertex lines forming one triangle.
    /// </summary>
    public class ReaderStl
    {
        #region Promenne

        private ArrayList cellNormalsArray = new ArrayList();   // normaly trojuhelniku
        private ArrayList cellArray = new ArrayList();          // vsechny trojuhelniky

        /// <summary>
        /// Same role as the binary reader's vertex map, but untyped, so the stored numbers are
        /// boxed and cast back to int on read.
        /// </summary>
        private Hashtable verticesHash = new Hashtable();

        private int numberOfCells;
        private int numberOfVertices;

        private DataSet dataSet;
        /// <summary>
        /// Counts lines consumed, including the vertex lines read in ReadTriangleVertex, so error
        /// messages can report where parsing stopped.
        /// </summary>
        private int actualLine;
        #endregion

        #region Metody

        public DataSet ReadFile(string fileName)
        {
            StreamReader streamReader = new StreamReader(fileName);
            string line = null;
            int cellsCounter = 0;
            try
            {
                while ((line = streamReader.ReadLine()) != null)
                {
                    actualLine++;
                    // Trimming and upper-casing let the keyword tests ignore indentation and
                    // letter case; exponent letters become "E", which double.Parse still accepts.
                    line = line.Trim();
                    line = line.ToUpper();
                    if (line.StartsWith("FACET NORMAL"))
                    {
                        Point3D normal;
                        normal = ReadNormal3D(line);
                        cellNormalsArray.Add(normal);
                    }
                    else if (line.StartsWith("OUTER LOOP"))
                    {
                        // Counts triangles separately from normals so the two totals can be
                        // compared after the loop.
                        cellsCounter++;
                        // Consumes the three following lines itself, so the main loop resumes
                        // after the last vertex line.
                        ReadTriangleVertex(ref streamReader);
                    }
                }
            }
            catch
            {
                streamReader.Close();

                throw new MveException(typeof(MeshLoader), "Error in input file on line " + actualLine + ".");
            }

            streamReader.Close();
            cellNormalsArray.TrimToSize();
            // The number of "facet normal" lines decides numberOfCells.
            numberOfCells = cellNormalsArray.Count;

            // A file where, for example, 10 normals but 9 loops were seen is rejected here before
            // any DataSet is built.
            if (numberOfCells != cellsCounter)
            {
                streamReader.Close();

                throw new MveException(typeof(MeshLoader), "Error in input file - different number of triangles and triangles normals.");
            }


            dataSet = new DataSet(numberOfVertices, numberOfCells);

            try
            {
                writeDataToDataSet();
            }
            catch
            {
                streamReader.Close();

                throw new MveException(typeof(MeshLoader), "Unexpected error in input file. Check input file structure.");
            }
            return dataSet;
        }

        /// <summary>
        /// Takes the last three tokens of the line as x, y and z, so any leading keyword is
        /// ignored.
        /// </summary>
        private Point3D ReadPoint3D(string line)
        {
            string[] pole = null;
            int nf = 0;
            // A newly created NumberFormatInfo uses "." as the decimal point, so parsing does not
            // follow the current culture.
            System.Globalization.NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
            format.CurrencyDecimalSeparator = ".";
            // Splitting on space, colon and tab leaves empty tokens wherever separators repeat;
            // the loop below removes them.
            pole = line.Split(" :\t".ToCharArray());

            // Packs the non-empty tokens at the front of the array, leaving nf as their count;
            // e.g. "VERTEX  1.5 2 3" yields nf = 4.
            for (int i = 0; i < pole.Length; i++)
            {
                if (pole[i].Trim() != "")
                    pole[nf++] = pole[i];
            }

            // With fewer than three tokens the index goes negative and throws, which the caller
            // turns into a line-numbered error.
            return new Point3D(double.Parse(pole[nf - 3], format),
                double.Parse(pole[nf - 2], format),
                double.Parse(pole[nf - 1], format));
        }

        /// <summary>
        /// Same parsing as ReadPoint3D, applied to the "FACET NORMAL nx ny nz" line.
        /// </summary>
        private Point3D ReadNormal3D(string line)
        {
            string[] pole = null;
            int nf = 0;
            System.Globalization.NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
            format.CurrencyDecimalSeparator = ".";
            pole = line.Split(" :\t".ToCharArray());

            for (int i = 0; i < pole.Length; i++)
            {
                if (pole[i].Trim() != "")
                    pole[nf++] = pole[i];
            }
            return new Point3D(double.Parse(pole[nf - 3], format),
                double.Parse(pole[nf - 2], format),
                double.Parse(pole[nf - 1], format));
        }

        /// <summary>
        /// Assumes the three lines after "outer loop" are the vertex lines; at end of file ReadLine
        /// gives null and Trim throws, which the caller reports with the line number.
        /// </summary>
        private void ReadTriangleVertex(ref StreamReader streamReader)
        {
            string streamLine;
            Point3D vertex1, vertex2, vertex3;
            Triangle T;

            streamLine = streamReader.ReadLine().Trim();
            actualLine++;
            vertex1 = ReadPoint3D(streamLine);

            streamLine = streamReader.ReadLine().Trim();
            actualLine++;
            vertex2 = ReadPoint3D(streamLine);

            streamLine = streamReader.ReadLine().Trim();
            actualLine++;
            vertex3 = ReadPoint3D(streamLine);

            // Merges the corners with earlier ones and stores the triangle as vertex numbers.
            T = StoreVertexAndGetTriangle(vertex1, vertex2, vertex3);
            cellArray.Add(T);
        }

        // ulozim vrcholy a serancovy index (0...n-1, kde n je pocet vsech vrcholu)
        private Triangle StoreVertexAndGetTriangle(Point3D vertex1, Point3D vertex2, Point3D vertex3)
        {
            /*
             * Point3D duplicates are not allowed !!!
             */

            Triangle T = new Triangle(0, 0, 0);

            // The first triangle's three distinct corners are added directly as 0, 1 and 2; if two
            // of them are equal, the lookups below number them instead.
            if (numberOfVertices == 0 && !vertex1.Equals(vertex2) && !vertex1.Equals(vertex3) && !vertex2.Equals(vertex3))
            {
                // first vertex
                verticesHash.Add(vertex1, 0);
                verticesHash.Add(vertex2, 1);
                verticesHash.Add(vertex3, 2);
                numberOfVertices = 3;
                T.V1 = 0;
                T.V2 = 1;
                T.V3 = 2;
                return T;
            }

            // Key equality relies on Point3D's Equals and GetHashCode, so only exactly equal
            // coordinates merge.
            if (verticesHash.ContainsKey(vertex1))
            {
                T.V1 = (int)verticesHash[vertex1];
            }
            else
            {
                verticesHash.Add(vertex1, numberOfVertices);
                T.V1 = numberOfVertices;
                numberOfVertices++;
            }

            if (verticesHash.ContainsKey(vertex2))
            {
                T.V2 = (int)verticesHash[vertex2];
            }
            else
            {
                verticesHash.Add(vertex2, numberOfVertices);
                T.V2 = numberOfVertices;
                numberOfVertices++;
            }

            if (verticesHash.ContainsKey(vertex3))
            {
                T.V3 = (int)verticesHash[vertex3];
            }
            else
            {
                verticesHash.Add(vertex3, numberOfVertices);
                T.V3 = numberOfVertices;
                numberOfVertices++;
            }
            return T;
        }

        // zapise data do pole pro vrcholy a bunek
        private void writeDataToDataSet()
        {
            int i = 0;
            // Placement uses each vertex's stored number, so the Hashtable's key order does not
            // matter.
            foreach (Point3D p in verticesHash.Keys)
            {
                dataSet.AddVertex((int)verticesHash[p], p);
            }

            i = 0;
            foreach (Triangle T in cellArray)
            {
                dataSet.AddTriangle(i, T);
                i++;
            }
        }
        #endregion
    }


    /// <summary>
    /// Writes a TriangleMesh as binary STL; Mesh must be set before Execute, and FileName defaults
    /// to "out.stl".
    /// </summary>
    public class SaverBinSTL
    {
        TriangleMesh mesh; // data to store


        string fileName = "out.stl";


        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public TriangleMesh Mesh
        {
            get { return mesh; }
            set { mesh = value; }
        }

        /// <summary>
        /// Unit normal of triangle t from its corner positions, following the corner order V1, V2,
        /// V3.
        /// </summary>
        Point3D normal(TriangleMesh tm, int t)
        {
            var tv1 = tm.Points[tm.Triangles[t].V1];
            var tv2 = tm.Points[tm.Triangles[t].V2];
            var tv3 = tm.Points[tm.Triangles[t].V3];

            // Both edges start at the first corner, so the cross product's direction follows the
            // winding, e.g. corners (0,0,0), (1,0,0), (0,1,0) give (0,0,1).
            var def1 = tv2 - tv1;
            var def2 = tv3 - tv1;
            var n = def1.CrossProduct(def2);

            // n is scaled by 1/Abs(); a zero result, as for collinear or repeated corners, selects
            // the fixed (1,0,0) instead of dividing by zero.
            var absn = n.Abs();

            if (absn > 0.0)
                n *= 1.0 / absn;
            else
                n = new Point3D(1, 0, 0);

            return n;
        }
        /// <summary>
        /// FileMode.Create replaces any existing file of that name.
        /// </summary>
        public void Execute()
        {
            // vzdycky prepise on fileName

            FileStream fs = new FileStream(fileName, FileMode.Create);

            // The header text is padded to 79 characters because BinaryWriter.Write(string) adds a
            // one-byte length prefix, making the header exactly 80 bytes.
            string s = "Decompressed file by Sample Author, Example University";
            while (s.Length < 79)
                s += " ";

            // The count is written as an unsigned 32-bit value at byte 80, where the binary reader
            // expects it.
            UInt32 ntri = (UInt32)mesh.Triangles.Length;

            var bw = new BinaryWriter(fs);
            // Writes the length prefix (79) and then the text, one byte per character for this
            // text.
            bw.Write(s);
            bw.Write(ntri);
            // Each pass writes 50 bytes: the normal, three corners in V1, V2, V3 order as floats,
            // then a zero 2-byte attribute.
            for (long i = 0; i < ntri; i++)
            {
                var tri = mesh.Triangles[i];

                // The normal is recomputed from the positions instead of being carried from the
                // input.
                var n = normal(mesh, (int)i);

                bw.Write((float)n.X);
                bw.Write((float)n.Y);
                bw.Write((float)n.Z);

                var p = mesh.Points[tri.V1];
                bw.Write((float)p.X);
                bw.Write((float)p.Y);
                bw.Write((float)p.Z);

                p = mesh.Points[tri.V2];
                bw.Write((float)p.X);
                bw.Write((float)p.Y);
                bw.Write((float)p.Z);

                p = mesh.Points[tri.V3];
                bw.Write((float)p.X);
                bw.Write((float)p.Y);
                bw.Write((float)p.Z);

                // Two zero bytes fill the attribute field that the binary reader skips.
                bw.Write((byte)0);
                bw.Write((byte)0);
            }
            // Closing the writer also closes the FileStream.
            bw.Close();
        }
    }

    /// <summary>
    /// Structure containing four members representing indices of tetrahedron vertices. 
    /// </summary>
    public struct Tetrahedron
    {
        /// <summary>
        /// First vertex index (0..).
        /// </summary>
        public int V1;

        /// <summary>
        /// Second vertex index (0..).
        /// </summary>
        public int V2;

        /// <summary>
        /// Third vertex index (0..).
        /// </summary>
        public int V3;
        /// <summary>
        /// Fourth vertex index (0..).
        /// </summary>
        public int V4;

        /// <summary>
        /// Initializes new instance of the Tetrahedron structure using known indices. 
        /// </summary>
        /// <param name="V1"> First vertex index (0..). </param>
        /// <param name="V2"> Second vertex index (0..). </param>
        /// <param name="V3"> Third vertex index (0..). </param>
        /// <param name="V4"> Fourth vertex index (0..). </param>
        public Tetrahedron(int V1, int V2, int V3, int V4)
        {
            this.V1 = V1;
            this.V2 = V2;
            this.V3 = V3;
            this.V4 = V4;
        }

        /// <summary>
        /// Array of four tetrahedron vertices indices. 
        /// </summary>
        [Obsolete("This access is not efficient. Use V1, V2, V3, V4 instead.", false)]
        public int[] PointArray
        {
            // Allocates a new array on every call, so changes to it do not reach the struct.
            get
            {
                int[] pole = new int[4];
                pole[0] = V1;
                pole[1] = V2;
                pole[2] = V3;
                pole[3] = V4;
                return pole;
            }
        }

        /// <summary>
        /// Number of tetrahedron vertices.
        /// </summary>
        public int PointCount
        {
            get { return 4; }
        }

        /// <summary>
        /// Return vertex specified by index.
        /// </summary>
        /// <param name="index"> Index of required vertex (0..PointCount). </param>
        /// <returns> Tetrahedron vertex specified by index. </returns>
        [Obsolete("This access is not efficient. Use V1, V2, V3, V4 instead.", false)]
        public int GetPoint(int index)
        {
            // Indices 0 to 3 map to V1 to V4; any other index throws.
            switch (index)
            {
                case 0:
                    return V1;
                case 1:
                    return V2;
                case 2:
                    return V3;
                case 3:
                    return V4;

                default:
                    throw new MveException(this, "Index out of range. Tetrahedron has only four vertices.");
            }
        }

        /// <summary>
        /// Indexed access to tetrahedron vertices. 
        /// </summary>
        /// <param name="index"> Index of required vertex (0..PointCount). </param>
        [Obsolete("This access is not efficient. Use V1, V2, V3, V4 instead.", false)]
        public int this[int index]
        {
            // Same mapping as GetPoint.
            get
            {
                switch (index)
                {
                    case 0:
                        return V1;
                    case 1:
                        return V2;
                    case 2:
                        return V3;
                    case 3:
                        return V4;

                    default:
                        throw new MveException(this, "Index out of range. Triangle have only three vertices.");
                }
            }
            // Because Tetrahedron is a struct, setting through a copy changes only that copy.
            set
            {
                switch (index)
                {
                    case 0:
                        V1 = value;
                        break;
                    case 1:
                        V2 = value;
                        break;
                    case 2:
                        V3 = value;
                        break;
                    case 3:
                        V4 = value;
                        break;

                    default:
                        throw new MveException(this, "Index out of range. Triangle have only three vertices.");
                }
            }
        }

        /// <summary>
        /// Tetrahedron indices reading method.
        /// </summary>
        /// <param name="xmlTextReader">Source <see cref="System.Xml.XmlTextReader">Xml tetexture reader</see>. </param>
        /// <exception cref="MveException">Incorect number of vertices in tetrahedron.</exception>
        public void ReadData(XmlTextReader xmlTextReader)
        {
            string[] indexArray;

            // The element's text must hold exactly four integers separated by single spaces or
            // tabs; doubled separators leave empty tokens and fail the count check.
            indexArray = xmlTextReader.ReadString().Trim().Split(' ', '\t');

            if (indexArray.Length != 4)
            {
                throw new MveException(this, "Incorect number of vertices in tetrahedron.");
            }

            // int.Parse throws on non-numeric text; V1 to V3 stay unchanged only if the failure
            // comes before they are assigned.
            V1 = int.Parse(indexArray[0].Trim());
            V2 = int.Parse(indexArray[1].Trim());
            V3 = int.Parse(indexArray[2].Trim());
            V4 = int.Parse(indexArray[3].Trim());
        }

        /// <summary>
        /// Tetrahedron indices writing method.
        /// </summary>
        /// <param name="xmlTextWriter">Output <see cref="System.Xml.XmlTextWriter">Xml tetexture writer</see>. </param>
        public void WriteData(XmlTextWriter xmlTextWriter)
        {
            // Produces the same space-separated four-index text that ReadData parses.
            xmlTextWriter.WriteString(V1 + " " + V2 + " " + V3 + " " + V4);
        }

        /// <summary>
        /// Creates exact copy of current object.
        /// </summary>
        /// <returns> Exact copy of current object. </returns>
        public Tetrahedron DeepCopy()
        {
            // All fields are ints, so a new struct with the same values is a full copy.
            return new Tetrahedron(V1, V2, V3, V4);
        }

        /// <summary>
        /// Contrtollcheck and writing to console.
        /// </summary>
        /// <returns> True if check is OK otherwise false. </returns>
        public bool CheckConsistence()
        {
            // Only a negative index makes the check fail; repeated indices below print warnings
            // but still return true.
            if (V1 < 0 || V2 < 0 || V3 < 0 || V4 < 0)
            {
                Console.WriteLine("Error! " + this.GetType().Name + " has negative index.");
                return false;
            }

            // vsechny body stejne - totalni DEFORMACE trojuhelniku
            if (V1 == V2 && V2 == V3 && V3 == V4)
            {
                // The branches go from four equal indices down to two, so only the strongest
                // warning prints; e.g. (5,5,5,7) prints just the three-point warning.
                Console.WriteLine("Warning! " + this.GetType().Name + " deformation: all 4 points have identical index.");
            }

            else if ((V1 == V2 && V2 == V3) || (V1 == V2 && V2 == V4) || (V1 == V3 && V3 == V4) || (V2 == V3 && V3 == V4))
            {
                Console.WriteLine("Warning! " + this.GetType().Name + " deformation: some 3 points have identical index.");
            }

            else if (V1 == V2 || V1 == V3 || V1 == V4 || V2 == V3 || V2 == V4 || V3 == V4)
            {
                Console.WriteLine("Warning! " + this.GetType().Name + " deformation: some 2 points have identical index.");
            }

            // Reached for any tetrahedron without negative indices, degenerate or not.
            return true;
        }

        /// <summary>
        /// Converts tetrahedron to formated string.
        /// </summary>
        /// <returns>Formated string</returns>
        public override string ToString()
        {
            return string.Format("Triangle: [{0}, {1}, {2}, {3}]", V1, V2, V3, V4);
        }

        /// <summary>
        /// Computes determinant of matrix created from four given points.
        /// </summary>
        /// <param name="p1"> First point. </param>
        /// <param name="p2"> Second point. </param>
        /// <param name="p3"> Third point. </param>
        /// <param name="p4"> Forth point. </param>
        /// <returns> Determinant of matrix created by points. </returns>
        private double det(Point3D p1, Point3D p2, Point3D p3, Point3D p4)
        {
            // Sums the 24 signed triple products of the 4x4 determinant whose rows are (x, y, z,
            // 1) for each point; its absolute value is six times the tetrahedron's volume, and it
            // is zero for coplanar points.
            double sum = 0;
            sum += p1.X * p2.Y * p3.Z - p1.X * p2.Y * p4.Z + p1.X * p2.Z * p4.Y - p1.X * p2.Z * p3.Y + p1.X * p3.Y * p4.Z - p1.X * p3.Z * p4.Y;
            sum += -p1.Y * p2.Z * p4.X + p1.Y * p2.Z * p3.X - p1.Y * p3.X * p4.Z + p1.Y * p3.Z * p4.X - p1.Y * p2.X * p3.Z + p1.Y * p2.X * p4.Z;
            sum += p1.Z * p3.X * p4.Y - p1.Z * p3.Y * p4.X + p1.Z * p2.X * p3.Y - p1.Z * p2.X * p4.Y + p1.Z * p2.Y * p4.X - p1.Z * p2.Y * p3.X;
            sum += -p2.X * p3.Y * p4.Z + p2.X * p3.Z * p4.Y - p2.Y * p3.Z * p4.X + p2.Y * p3.X * p4.Z - p2.Z * p3.X * p4.Y + p2.Z * p3.Y * p4.X;

            return sum;
        }

        /// <summary>
        /// Determine whether the specified Tetrahedron is equal to current.
        /// </summary>
        /// <param name="obj"> The Tetrahedron object used to determine if current instance direction equals. </param>
        /// <returns> Trueif objects are equals, otherwise false. </returns>
        public override bool Equals(object obj)
        {
            // Comparison is slot by slot, so (1,2,3,4) and (2,1,3,4) are not equal even though
            // they name the same points.
            if (obj is Tetrahedron)
            {
                Tetrahedron T = (Tetrahedron)obj;
                if (T.V1 == V1 && T.V2 == V2 && T.V3 == V3 && T.V4 == V4)
                {
                    // rovnost vsech vrcholu = rovnost trojucholniku
                    return true;
                }
            }
            // nerovnost vsech + NEBO pokud neni obj Tetrahedron
            return false;
        }

        /// <summary>
        /// Hash function for current object.
        /// </summary>
        /// <returns> Hashfunction of current object. </returns>
        public override int GetHashCode()
        {
            // Multiplication binds before XOR, so each index is scaled before mixing; e.g.
            // (1,2,0,0) gives 1 ^ 200 = 201, and large V4 values wrap in the default unchecked
            // context.
            return V1 ^ V2 * 100 ^ V3 * 10000 ^ V4 * 1000000;
        }
    }

}
