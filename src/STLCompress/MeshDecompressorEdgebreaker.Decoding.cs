using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace STLCompress {
    public partial class MeshDecompressorEdgebreaker {

        /// <summary>
        /// coefficient for P-component of weights, paralellogram, opposite angles
        /// </summary>
        double[] coefs1;

        /// <summary>
        /// coefficient for Q-component of weights, paralellogram, opposite angles
        /// </summary>
        double[] coefs2;

        /// <summary>
        /// Gets the number of triangles connected to the vertex in the input mesh.
        /// </summary>
        /// <param name="ct"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        int valence(CornerTable ct, CornerTable.Corner c) {
            // Starts at 1 because the first triangle is c itself; the loop adds one for each
            // further triangle met while swinging around c.v.
            int val = 1;

            CornerTable.Corner it;
            // A missing opposite corner means c.v lies on a border, so the swing cannot close and
            // 0 is returned instead of a partial count.
            if (c.n.o != null) {
                it = c.n.o.n;
            } else {
                return 0;
            }

            // Stops once the swing returns to the starting corner; it never terminates if the
            // opposite links do not close back on c.
            while (it != c) {
                if (it.n.o != null) {
                    it = it.n.o.n;
                    val++;
                } else {
                    return 0;
                }
            }

            return val;
        }
        /// <summary>
        /// Pick some vertices, predict their possition from fllants and compare to original data
        /// try different combinations of P and Q and pick the best one
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        double[] findPQ(TriangleMesh input, int count) {
            Triangle[] tgs = input.Triangles;
            Random rnd = new Random(0);
            // Clears the angle state so each sampled corner starts from full valences and zero
            // angle sums.
            for (int p = 0; p < freelences.Length; p++) {
                freelences[p] = valences[p];
                angleSums[p] = 0;
            }


            CornerTable ct = new CornerTable(tgs, input.Points.Length);
            // An 11 by 11 grid covers P and Q from 0.0 to 1.0 in steps of 0.1.
            double[,] results = new double[11, 11];
            // P and Q are overwritten while testing and restored at the end, so the caller's
            // settings survive.
            double po = pParameter;
            double qo = qParameter;
            for (int c = 0; c < count; c++) {
                // A corner index is drawn across all corners; the fixed seed 0 makes the sample
                // repeatable between runs.
                int t = rnd.Next(tgs.Length * 3);
                CornerTable.Corner cr = ct[t];
                // Border corners have no opposite vertex to predict and are skipped, so fewer than
                // count samples may be scored.
                if (cr.o != null) {
                    // Walks at most valence minus 2 triangles, and at least 1, so some corners
                    // around the pivot stay free and the free-angle branch is exercised.
                    int cw = Math.Min(valences[cr.p.v] - 2, 1 + rnd.Next(5));
                    addAnglesCW(cr.p, cw);
                    int ccw = Math.Min(valences[cr.n.v] - 2, 1 + rnd.Next(5));
                    addAnglesCCW(cr.n, ccw);
                    for (int p = 0; p < 11; p++)
                        for (int q = 0; q < 11; q++) {
                            pParameter = p * 0.1;
                            qParameter = q * 0.1;
                            Point3D pr = GetPrediction(cr.v, cr.n.v, cr.p.v, cr.o.v);
                            Point3D corr = (input.Points[cr.o.v] - pr);
                            results[p, q] += corr.Abs();

                        }
                    // Undoes the angle bookkeeping for the two pivots before the next sample, so
                    // samples do not pile up.
                    freelences[cr.p.v] = valences[cr.p.v];
                    angleSums[cr.p.v] = 0;
                    freelences[cr.n.v] = valences[cr.n.v];
                    angleSums[cr.n.v] = 0;

                }
            }
            // Picks the pair with the smallest summed error; on ties the first found wins, with q
            // in the outer loop, e.g. q=0 before q=0.1.
            double min = double.MaxValue;
            double[] ret = new double[2];
            for (int q = 0; q < 11; q++) {
                String line = "";
                for (int p = 0; p < 11; p++) {
                    line += "\t" + results[p, q];
                    if (results[p, q] < min) {
                        min = results[p, q];
                        ret[0] = p * 0.1;
                        ret[1] = q * 0.1;
                    }
                }

            }
            pParameter = po;
            qParameter = qo;
            // Leaves the angle state as a fresh decode expects it.
            for (int p = 0; p < freelences.Length; p++) {
                freelences[p] = valences[p];
                angleSums[p] = 0;
            }
            return ret;
        }

        /// <summary>
        /// Pick some vertices, predict their possition from fllants and compare to original data
        /// try different values of P and pick the best one
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        double findP(TriangleMesh input, int count) {
            Triangle[] tgs = input.Triangles;
            CornerTable ct = new CornerTable(tgs, input.Points.Length);
            // One slot per tested P, 0.0 to 1.0 in steps of 0.1; reads input.Points, so input must
            // be set.
            double[] results = new double[11];
            double po = pParameter;
            Random rnd = new Random(0);
            for (int c = 0; c < count; c++) {
                int t = rnd.Next(tgs.Length * 3);
                CornerTable.Corner cr = ct[t];
                // Only corners with an opposite corner can be scored.
                if (cr.o != null) {
                    for (int p = 0; p < 11; p++) {
                        pParameter = p * 0.1;
                        Point3D pr = GetPrediction(cr.v, cr.n.v, cr.p.v, cr.o.v);
                        Point3D corr = (input.Points[cr.o.v] - pr);
                        results[p] += corr.Abs();

                    }

                }
            }
            double min = double.MaxValue;
            double ret = 0;
            String line = "";
            for (int p = 0; p < 11; p++) {
                line += "\t" + results[p];
                // Strict less-than keeps the smallest P among equal errors.
                if (results[p] < min) {
                    min = results[p];
                    ret = p * 0.1;
                }
            }
            pParameter = po;
            return ret;
        }
        /// <summary>
        /// Add angles of triangles around pivot vertex in clockwise direction
        /// </summary>
        /// <param name="c">The corner in pivot vertex</param>
        /// <param name="cnt">The number of triangles that we are walking around</param>
        private void addAnglesCW(CornerTable.Corner c, int cnt) {
            // Claims one corner of the pivot as known, so the free count drops before its angle is
            // added.
            freelences[c.v]--;
            Point3D dest = points[c.p.v]; // actual destination
            Point3D org = points[c.v]; // origin, pivot point
            Point3D pred = points[c.n.v]; // predicted destination
            Point3D d1 = dest - org;		// vector - actual destination
            // Normalizing makes the dot product in angle equal the cosine; a zero-length edge
            // divides by zero here.
            d1 *= 1 / d1.Abs();  // normalized
            Point3D d2 = pred - org;    // vector - predicted destination
            d2 *= 1 / d2.Abs(); // normalized
            angleSums[c.v] += angle(d1, d2);
            // Recursion stops after cnt triangles or at a border, whichever comes first.
            if (cnt > 1 && c.p.o != null)
                this.addAnglesCW(c.p.o.p, cnt - 1); // add other angles in neighbour triangles
        }

        /// <summary>
        /// Add angles of triangles around pivot vertex in counter clockwise direction
        /// </summary>
        /// <param name="c">The corner in pivot vertex</param>
        /// <param name="cnt">The number of triangles that we are walking around</param>
        private void addAnglesCCW(CornerTable.Corner c, int cnt) {
            freelences[c.v]--;
            Point3D dest = points[c.p.v]; // actual destination
            Point3D org = points[c.v]; // origin, pivot point
            Point3D pred = points[c.n.v]; // predicted destination
            Point3D d1 = dest - org;		// vector - actual destination
            d1 *= 1 / d1.Abs();  // normalized
            Point3D d2 = pred - org;    // vector - predicted destination
            d2 *= 1 / d2.Abs(); // normalized
            angleSums[c.v] += angle(d1, d2);

            // Same walk as addAnglesCW but turning the other way through c.n.o.n.
            if (cnt > 1 && c.n.o != null)
                this.addAnglesCCW(c.n.o.n, cnt - 1); // add other angles in neighbour triangles
        }


        /// <summary>
        /// To find out what prediction is the best
        /// </summary>
        public int TestCount {
            get {
                return testCount;
            }
            set {
                testCount = value;
            }
        }

        public string FileName {
            get {
                return fileName;
            }
            set {
                fileName = value;
            }
        }

        /// <summary>
        /// Precounted vertex valences.
        /// vertex valence = the number of trianges around a vertex
        /// </summary>
        int[] valences;

        /// <summary>
        /// Per-vertex count of corners whose angle is not yet known; starts at the valence.
        /// </summary>
        int[] freelences;

        /// <summary>
        /// Per-vertex sum of the known corner angles in radians; together with freelences it gives
        /// the mean free angle.
        /// </summary>
        double[] angleSums;

        /// <summary>
        /// Running step number shared by all log lines so encoder and decoder logs can be compared
        /// line by line.
        /// </summary>
        int step;

        /// <summary>
        /// remembered weights of tetrahedrons
        /// </summary>
        Dictionary<Tetrahedron, double[]> weights;

        int pcount;


        public void Execute() {
            using FileStream f = new FileStream(fileName, FileMode.Open);
            using BinaryReader br = new BinaryReader(f);
            // The header order delta, P, Q, then two coded streams must match the writer exactly.
            delta = br.ReadDouble();
            pParameter = br.ReadDouble();
            qParameter = br.ReadDouble();
            quantizer = new UniformQuantizer(delta);

            // The first-triangle corrections come before the other corrections in the stream.
            ftdata = ArithCoder.decode(f);
            data = ArithCoder.decode(f);

            EdgebreakerDecompressor eb = new EdgebreakerDecompressor();
            eb.InputStream = f;

            // Connectivity is read from the rest of the same stream after both coded arrays.
            Triangle[] decodedTriangles = eb.Run(false);
            // Point count is inferred as the highest vertex index plus one, e.g. indices up to 41
            // give 42 points.
            int max = 0;
            for (int i = 0; i < decodedTriangles.Length; i++) {
                {
                    if (decodedTriangles[i].V1 > max)
                        max = decodedTriangles[i].V1;
                    if (decodedTriangles[i].V2 > max)
                        max = decodedTriangles[i].V2;
                    if (decodedTriangles[i].V3 > max)
                        max = decodedTriangles[i].V3;
                }

            }
            max++;
            points = new Point3D[max];
            valences = new int[points.Length];
            foreach (Triangle t in decodedTriangles) {
                valences[t.V1]++;
                valences[t.V2]++;
                valences[t.V3]++;
            }


            // Freelence state is only allocated for that flavour; other flavours leave freelences
            // and angleSums null.
            if (flavour == predictionFlavour.Freelence) {
                freelences = new int[max];
                for (int i = 0; i < max; i++) {
                    freelences[i] = valences[i];
                }
                angleSums = new double[max];
            }
            // P and Q are the ones read above, as the encoder chose them; no original mesh is
            // at hand here to search them on.


            // Weight cache is reset each run, since cached entries depend on the valences of this
            // mesh.
            weights = new Dictionary<Tetrahedron, double[]>();

            if (makeLog) {
                logstream = new StreamWriter("Dec.log");
            }
            // The compressor re-traverses the decoded connectivity so vertices are visited in the
            // same order as when encoding, and the handlers restore positions in that order.
            EdgebreakerCompressor ec = new EdgebreakerCompressor();
            ec.firstTriangleEventHandler += decodeTriangle;
            ec.newVectorEventHandler += predictAndDecode;
            // Extra triangle events keep the angle sums in step with the encoder; the handlers
            // must be attached before Run.
            if (flavour == predictionFlavour.Freelence) {
                ec.R_EventHandler += triangle;
                ec.L_EventHandler += triangle;
                ec.E_EventHandler += triangle;
                ec.S_EventHandler += triangle;
            }


            // decode coordinates


            ec.Run(decodedTriangles, points.Length);


            if (makeLog) {
                logstream.Close();
            }

            // reconstruct

            result = new TriangleMesh();
            result.Points = points;
            result.Triangles = decodedTriangles;
        }

        /// <summary>
        /// entropy of the given values
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        double getEntropy(List<int> data) {
            // Counts how often each value appears.
            Dictionary<int, int> cnts = new Dictionary<int, int>();
            for (int i = 0; i < data.Count; i++) {
                if (cnts.ContainsKey(data[i]))
                    cnts[data[i]]++;
                else
                    cnts[data[i]] = 1;
            }
            double ent = 0;
            foreach (int key in cnts.Keys) {
                // Probability of this value, for example 3 of 12 gives 0.25 and adds 0.5 bits.
                double p = (double)cnts[key] / (double)data.Count;
                ent -= p * Math.Log(p, 2);
            }
            return ent;
        }

        void OnProgress(object sender, EventArgs e) {
        }

        /// <summary>
        /// progress status 0-1
        /// </summary>
        float progress;

        /// <summary>
        /// quantizer size/resulution
        /// </summary>
        double delta;
        public double Delta {
            get {
                return delta;
            }
            set {
                delta = value;
            }
        }

        /// <summary>
        /// quantizer which was used for mesh quantization
        /// </summary>
        IQuantizer quantizer;

        /// <summary>
        /// original input mesh - not used in decompression
        /// </summary>
        TriangleMesh input;


        public TriangleMesh Input {
            get {
                return input;
            }
            set {
                input = value;
            }
        }

        /// <summary>
        /// Restored non quantized vertex coordinates
        /// </summary>
        Point3D[] points;

        /// <summary>
        /// Restores the first triangle directly from three stored corrections, without any
        /// prediction.
        /// </summary>
        void decodeTriangle(object source, EventArgs args) {
            int a, b, c;
            TopologyEventData etd = (TopologyEventData)args;
            {
                a = etd.LeftCornerVertexIndex;
                b = etd.RightCornerVertexIndex;
                c = etd.CornerVertexIndex;

            }

            // decode path
            Point3D corrvp1 = new Point3D(
                                quantizer.Restore(ftdata[ftdatapos]),
                                quantizer.Restore(ftdata[ftdatapos + 1]),
                                quantizer.Restore(ftdata[ftdatapos + 2]));
            // Each vertex takes three consecutive values, so the index advances by 3.
            ftdatapos += 3;


            Point3D corrvp2 = new Point3D(
                                            quantizer.Restore(ftdata[ftdatapos]),
                                            quantizer.Restore(ftdata[ftdatapos + 1]),
                                            quantizer.Restore(ftdata[ftdatapos + 2]));
            ftdatapos += 3;

            Point3D corrvp3 = new Point3D(
                                            quantizer.Restore(ftdata[ftdatapos]),
                                            quantizer.Restore(ftdata[ftdatapos + 1]),
                                            quantizer.Restore(ftdata[ftdatapos + 2]));
            ftdatapos += 3;




            points[a] = corrvp1;
            points[b] = corrvp2;
            points[c] = corrvp3;

            // The first triangle's corners become known, so each vertex loses one free corner and
            // gains its angle.
            if (flavour == predictionFlavour.Freelence) {
                freelences[a]--;
                freelences[b]--;
                freelences[c]--;

                double[] angles = getAngles(a, b, c);
                angleSums[a] += angles[0];
                angleSums[b] += angles[1];
                angleSums[c] += angles[2];
                if (makeLog) {
                    logstream.WriteLine(step + " f " + freelences[a] + " " + freelences[b] + " " + freelences[c]);
                }
                step++;


                if (makeLog) {
                    logstream.WriteLine(step + " t " + angles[0].ToString("G17") + " " + angles[1].ToString("G17") + " " + angles[2].ToString("G17"));
                }
                step++;
            }

            if (makeLog) {
                logstream.WriteLine(step + " nt " + points[a].X.ToString("G17") + " " + points[b].X.ToString("G17") + " " + points[c].X.ToString("G17"));
            }
            step++;
        }

        /// <summary>
        /// get angles of a triangle
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <returns></returns>
        private double[] getAngles(int p1, int p2, int p3) {
            // Angles are returned in the order of p1, p2 and p3.
            double[] angles = new double[3];
            Point3D corr = this.points[p2] - this.points[p1];
            Point3D corr2 = this.points[p3] - this.points[p1];
            double lx = corr.Abs();
            // An edge shorter than a thousandth of the quantizer step counts as degenerate, and
            // equal angles of pi/3 are returned instead of dividing by nearly zero.
            if (lx < delta*0.001) {
                return new double[] { Math.PI / 3, Math.PI / 3, Math.PI / 3 };
            }
            corr *= 1 / lx;
            double by = corr2.Abs();
            if (by < delta*0.001) {
                return new double[] { Math.PI / 3, Math.PI / 3, Math.PI / 3 };
            }
            corr2 *= 1 / by;
            angles[0] = angle(corr, corr2);
            Point3D corr3 = this.points[p3] - this.points[p2];
            double l = corr3.Abs();
            if (l < delta*0.001) {
                return new double[] { Math.PI / 3, Math.PI / 3, Math.PI / 3 };
            }
            corr3 *= 1 / l;
            // Flipping the direction from p1 to p2 gives the direction from p2 to p1, as the angle
            // at p2 needs.
            corr *= -1;
            angles[1] = angle(corr, corr3);
            // Both vectors point away from p3 only up to sign, so this value is the angle at p3
            // only as far as the directions used here allow.
            angles[2] = angle(corr2, corr3);
            return angles;
        }
    }

}
