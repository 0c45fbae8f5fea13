/*
 * Compresses a triangle mesh by running an EdgebreakerCompressor over its triangles and
 * predictive-coding each vertex position the traversal reports. Execute copies the points and
 * counts the triangles at each vertex, and can tune the blend parameters p and q on sampled
 * corners. It then subscribes handlers: a first triangle's coordinates are quantized directly into
 * ftdata, and each newly reached vertex is predicted from the known triangle across an edge, with
 * its quantized residual going to data. In Freelence mode every triangle event also adds angle
 * sums and lowers free-triangle counts. Predictions read the points array, which predictAndEncode
 * (and encodeTriangle when DistributeError is set) overwrite with dequantized values. Finally both
 * integer streams are arithmetic-coded and written after a header of delta, p and q, followed by
 * the connectivity bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace STLCompress
{
    class MeshCompressorEdgebreaker
    {
        /// <summary>
        /// When true, the first triangle's vertices are replaced by their quantize-then-restore
        /// values, so later predictions start from the coordinates a decoder would rebuild.
        /// </summary>
        private bool distributeError = true;
        /// <summary>
        /// When true, Execute searches for pParameter (and qParameter in Freelence mode) on sampled
        /// corners instead of keeping the values set through the properties.
        /// </summary>
        private bool autoPQ = true;
        /// <summary>
        /// Number of random corner samples drawn by findP and findPQ; corners without an opposite
        /// are drawn but skipped, so fewer may actually be scored.
        /// </summary>
        private int testCount = 1000;
        private string outFileName = "out.stl";
        private AcosHelper helper = new AcosHelper();
        /// <summary>
        /// Selects how GetPrediction places the new vertex relative to the known triangle across
        /// the shared edge.
        /// </summary>
        public enum predictionFlavour
        {
            Paralellogram,
            ValenceAngles,
            KnownAngles,
            Freelence
        };
        private predictionFlavour flavour;
        /// <summary>
        /// Blend between measured angles of the known triangle (1) and valence-estimated angles (0)
        /// in KnownAngles and Freelence; written to the output header.
        /// </summary>
        private double pParameter = 0.5;
        /// <summary>
        /// Used only by Freelence: blend for the new triangle's angles between free-angle estimates
        /// (1) and valence estimates (0).
        /// </summary>
        private double qParameter = 0.5;
        private TriangleMesh result;
        /// <summary>
        /// Nine quantized absolute coordinates per first-triangle event.
        /// </summary>
        private List<int> ftdata;
        /// <summary>
        /// Three quantized residual components per predicted vertex, in traversal order.
        /// </summary>
        private List<int> data;
        private double[] coefs1;
        private double[] coefs2;
        /// <summary>
        /// Counter written as the first field of each log line; it advances even when logging is
        /// off.
        /// </summary>
        private int step;
        private bool makeLog;
        private float progress;
        /// <summary>
        /// Quantization step; getAngles also treats edges shorter than a thousandth of it as
        /// degenerate.
        /// </summary>
        private double delta;
        private IQuantizer quantizer;
        private TriangleMesh input;
        /// <summary>
        /// Working copy of the input coordinates that encoding overwrites with reconstructed
        /// values; GetPrediction and getAngles read from it.
        /// </summary>
        private Point3D[] points;
        /// <summary>
        /// Number of triangles touching each vertex, counted from the triangle list and used as its
        /// valence.
        /// </summary>
        private int[] valences;

        /// <summary>
        /// Number of triangles around each vertex whose angles have not yet been added to
        /// angleSums; allocated only in Freelence mode.
        /// </summary>
        private int[] freelences;
        /// <summary>
        /// Sum of the interior angles at each vertex over triangles already processed.
        /// </summary>
        private double[] angleSums;

        private StreamWriter logstream;
        /// <summary>
        /// Cache of weight pairs keyed by a Tetrahedron built from four valences.
        /// </summary>
        private Dictionary<Tetrahedron, double[]> weights;
        private int pcount;
        private double residusum;

        public predictionFlavour PredictionFlavour
        {
            get { return flavour; }
            set { flavour = value; }
        }
        public bool DistributeError
        {
            get { return distributeError; }
            set { distributeError = value; }
        }
        public bool AutoPQ
        {
            get { return autoPQ; }
            set { autoPQ = value; }
        }
   
        /// <summary>
        /// Counts the corners around c.v by swinging through c.n.o.n until it returns to c,
        /// starting at 1 for c itself. If any step meets a missing opposite, which is a border
        /// edge, it returns 0 rather than a partial count. Example: an interior vertex with six
        /// triangles takes five swings and returns 6.
        /// </summary>
        private int valence(CornerTable ct, CornerTable.Corner c)
        {
            int cnt = 1;
            if(c.n.o == null)
                return 0;
            CornerTable.Corner nx = c.n.o.n;
            while(nx != c)
            {
                if(nx.n.o != null)
                {
                    nx = nx.n.o.n;
                    cnt++;
                }
                else
                {
                    return 0;                    
                }
            }
            return cnt;
        }

        /// <summary>
        /// Grid-searches p and q over 0, 0.1, ..., 1.0 by summing prediction error lengths on
        /// randomly sampled corners. For each corner c that has an opposite, it fakes a partly
        /// decoded state by adding a random number of known angles at c.p.v and c.n.v. It then
        /// predicts c.o.v from the triangle (c.v, c.n.v, c.p.v) for all 121 pairs and resets those
        /// two vertices. It returns {p, q} with the lowest total, restores the caller's parameters
        /// and resets freelences and angleSums to their starting values.
        /// </summary>
        private double[] findPQ(TriangleMesh input, int count)
        {
            Triangle[] ts = input.Triangles;
            // The fixed seed makes the sampled corners, and so the chosen parameters, identical on
            // every run for the same mesh.
            Random rnd = new Random(0);
            for (int i = 0; i < freelences.Length; i++)
            {
                freelences[i] = valences[i];
                angleSums[i] = 0;
            }
            CornerTable ct = new CornerTable(ts, input.Points.Length);
            double[,] err = new double[11, 11];
            double op = this.pParameter;
            double oq = this.qParameter;
            for (int i = 0; i < count; i++)
            {
                int ind = rnd.Next(ts.Length * 3);
                CornerTable.Corner c = ct[ind];
                if (c.o != null)
                {
                    // The known-angle count is a random 1 to 5, capped at valence minus two so at
                    // least two triangles stay free where the valence allows. The first angle is
                    // added even when the cap is zero or less, because addAnglesCW checks cnt only
                    // before recursing.
                    int cnt = Math.Min(valences[c.p.v] - 2, 1 + rnd.Next(5));
                    this.addAnglesCW(c.p, cnt);
                    cnt = Math.Min(valences[c.n.v] - 2, 1 + rnd.Next(5));
                    this.addAnglesCCW(c.n, cnt);
                    // Every pair is scored on the same simulated state; p=3, q=7 sets pParameter
                    // 0.3 and qParameter 0.7.
                    for (int p = 0; p < 11; p++)
                    {
                        for (int q = 0; q < 11; q++)
                        {
                            this.pParameter = p * 0.1;
                            this.qParameter = q * 0.1;
                            Point3D pred = this.GetPrediction(c.v, c.n.v, c.p.v, c.o.v);
                            Point3D d = input.Points[c.o.v] - pred;
                            err[p, q] += d.Abs();
                        }
                    }
                    // Both walks change only the entries of c.p.v and c.n.v, so resetting these
                    // two vertices undoes the simulation before the next sample.
                    this.freelences[c.p.v] = valences[c.p.v];
                    this.angleSums[c.p.v] = 0;
                    this.freelences[c.n.v] = valences[c.n.v];
                    this.angleSums[c.n.v] = 0;
                }
            }
            double minerr = double.MaxValue;
            double[] retval = new double[2];
            // Scans q in the outer loop and p in the inner one with a strict less-than, so on ties
            // the pair with the smallest q, then the smallest p, wins.
            for (int q = 0; q < 11; q++)
            {
                string strout = "";
                for (int p = 0; p < 11; p++)
                {
                    strout += "\t" + err[p, q];
                    if (err[p, q] < minerr)
                    {
                        minerr = err[p, q];
                        retval[0] = p * 0.1;
                        retval[1] = q * 0.1;
                    }
                }
            }
            // GetPrediction read the trial values during the search, so the caller's parameters
            // must be put back.
            this.pParameter = op;
            this.qParameter = oq;
            for (int i = 0; i < this.freelences.Length; i++)
            {
                this.freelences[i] = valences[i];
                this.angleSums[i] = 0;
            }
            return retval;
        }

        /// <summary>
        /// One-dimensional version of findPQ for KnownAngles. It scores p at 0, 0.1, ..., 1.0 on
        /// the same seeded sample of corners, without simulating partial angle state. It returns
        /// the p with the smallest summed error, the lowest p on ties, and restores pParameter
        /// first.
        /// </summary>
        private double findP(TriangleMesh input, int count)
        {
            Triangle[] ts = input.Triangles;
            CornerTable ct = new CornerTable(ts, input.Points.Length);
            double[] err = new double[11];
            double op = this.pParameter;
            Random rnd = new Random(0);
            for (int i = 0; i < count; i++)
            {
                int ind = rnd.Next(ts.Length * 3);
                CornerTable.Corner c = ct[ind];
                if (c.o != null)
                {
                    for (int p = 0; p < 11; p++)
                    {
                        this.pParameter = p * 0.1;
                        Point3D pred = this.GetPrediction(c.v, c.n.v, c.p.v, c.o.v);
                        Point3D d = input.Points[c.o.v] - pred;
                        err[p] += d.Abs();
                    }
                }
            }
            double minerr = double.MaxValue;
            double retval = 0;
            string strout = "";
            for (int p = 0; p < 11; p++)
            {
                strout += "\t" + err[p];
                if (err[p] < minerr)
                {
                    minerr = err[p];
                    retval = p * 0.1;
                }
            }
            this.pParameter = op;
            return retval;
        }

        /// <summary>
        /// Marks one more triangle at c.v as known: it lowers the vertex's freelence and adds the
        /// interior angle at c between unit vectors toward c.p.v and c.n.v. It then steps to the
        /// neighbouring corner at the same vertex through c.p.o.p, until cnt angles are added or a
        /// border is reached.
        /// </summary>
        private void addAnglesCW(CornerTable.Corner c, int cnt)
        {
            this.freelences[c.v]--;
            Point3D v = this.points[c.p.v];
            Point3D cc = this.points[c.v];
            Point3D n = this.points[c.n.v];
            Point3D v1 = v - cc;
            v1 *= 1 / v1.Abs();
            Point3D v2 = n - cc;
            v2 *= 1 / v2.Abs();
            this.angleSums[c.v] += this.angle(v1, v2);
            if (cnt > 1 && c.p.o != null)
            {
                this.addAnglesCW(c.p.o.p, cnt - 1);
            }
        }

        /// <summary>
        /// Mirror of addAnglesCW that walks the other way around c.v through c.n.o.n.
        /// </summary>
        private void addAnglesCCW(CornerTable.Corner c, int cnt)
        {
            this.freelences[c.v]--;
            Point3D p = this.points[c.p.v];
            Point3D cc = this.points[c.v];
            Point3D n = this.points[c.n.v];
            Point3D v1 = p - cc;
            v1 *= 1 / v1.Abs();
            Point3D v2 = n - cc;
            v2 *= 1 / v2.Abs();
            this.angleSums[c.v] += this.angle(v1, v2);
            if (cnt > 1 && c.n.o != null)
            {
                this.addAnglesCCW(c.n.o.n, cnt - 1);
            }
        }

        public int TestCount
        {
            get { return testCount; }
            set { testCount = value; }
        }

        public string OutFileName
        {
            get { return outFileName; }
            set { outFileName = value; }
        }
        public bool MakeLog
        {
            get { return makeLog; }
            set { makeLog = value; }
        }

        /// <summary>
        /// Input and Delta must be set beforehand. The handlers fire during ec.Run and write to
        /// data, ftdata, points and the log, so all of these must exist before Run and are consumed
        /// only after it returns.
        /// </summary>
        public void Execute()
        { 
            Triangle[] ts = input.Triangles;
            int pNum = input.Points.Length;

            points = new Point3D[pNum];
            for(int i=0;i<pNum;i++)
                points[i] = input.Points[i];

            valences = new int[points.Length];
            // Each triangle adds one to each of its three vertices, so an interior vertex of a
            // closed manifold gets its degree.
            foreach (Triangle t in ts)
            {
                valences[t.V1]++;
                valences[t.V2]++;
                valences[t.V3]++;
            }
            if (flavour == predictionFlavour.Freelence)
            {
                freelences = new int[pNum];
                for (int i = 0; i < pNum; i++)
                {
                    freelences[i] = valences[i];
                }
                angleSums = new double[pNum];
                // The parameter search sees the original coordinates, since points has not yet
                // been overwritten.
                if (this.autoPQ)
                {
                    double[] pq = this.findPQ(this.input, this.testCount);
                    this.pParameter = pq[0];
                    this.qParameter = pq[1];
                }
            }
            if (flavour == predictionFlavour.KnownAngles && this.autoPQ)
            {
                this.pParameter = this.findP(this.input, this.testCount);
            }
            quantizer = new UniformQuantizer(delta);

            weights = new Dictionary<Tetrahedron, double[]>();
            data = new List<int>();
            ftdata = new List<int>();
            if (makeLog)
            {
                logstream = new StreamWriter("Enc.log");
            }
            // Connectivity bytes from the compressor collect here and are written to the file
            // last.
            var ms = new MemoryStream();
            var ec = new EdgebreakerCompressor();
            ec.OutputStream = ms;
            ec.firstTriangleEventHandler += this.encodeTriangle;
            ec.newVectorEventHandler += this.predictAndEncode;
            // Only Freelence needs every triangle event, to keep angleSums and freelences current
            // for later predictions.
            if (flavour == predictionFlavour.Freelence)
            {
                ec.R_EventHandler += this.triangle;
                ec.L_EventHandler += this.triangle;
                ec.E_EventHandler += this.triangle;
                ec.S_EventHandler += this.triangle;
            }
            ec.progressEventHandler += this.OnProgress;
            pcount = 0;
            residusum = 0;
            ec.Run(ts, pNum);

            if (makeLog)
            {
                logstream.Close();
            }
            var ms2 = new MemoryStream();
            ArithCoder.encode(ftdata.ToArray(), ms2);
            ArithCoder.encode(data.ToArray(), ms2);
            // File layout: three 8-byte doubles (delta, p, q), then the arithmetic-coded ftdata
            // and data streams back to back, then the connectivity stream.
            var fst = new FileStream(outFileName, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fst);
            bw.Write(delta);
            bw.Write(pParameter);
            bw.Write(qParameter);
            // ms2 sits at its end after being written, so it must be rewound before copying.
            ms2.Position = 0;
            ms2.CopyTo(fst);
            ms.Position = 0;
            ms.CopyTo(fst);
            fst.Flush();
            fst.Close();
            // After CopyTo both streams sit at their ends, so Position is the byte length; for
            // example, 1200 bytes for 1000 vertices gives 9.6 bits per vertex. symbRate covers
            // every stream, connRate only connectivity.
            double symbRate = (ms.Position + ms2.Position) * 8 / (double)pNum;
            double connRate = ms.Position * 8 / (double)pNum;
            result = new TriangleMesh();
            result.Points = points;
            result.Triangles = ts;
        }

        /// <summary>
        /// Empirical Shannon entropy in bits per symbol: counts each distinct value, then sums
        /// -p*log2(p). For {1,1,2,2} each p is 0.5 and H = 1; an empty list has no keys and gives
        /// 0.
        /// </summary>
        private double getEntropy(List<int> data)
        {
            Dictionary<int, int> tmp = new Dictionary<int, int>();
            int i;
            for (i = 0; i < data.Count; i++)
            {
                if (tmp.ContainsKey(data[i]))
                {
                    tmp[data[i]]++;
                }
                else
                {
                    tmp[data[i]] = 1;
                }
            }
            double H = 0;
            foreach (int k in tmp.Keys)
            {
                double p = (double)tmp[k] / (double)data.Count;
                H -= p * Math.Log(p, 2);
            }
            return H;
        }

        /// <summary>
        /// Subscribed to the compressor's progress events and does nothing with them.
        /// </summary>
        private void OnProgress(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Must be set before Execute; it builds the quantizer and is the first value in the
        /// output.
        /// </summary>
        public double Delta
        {
            get { return delta; }
            set { delta = value; }
        }

        public TriangleMesh Input
        {
            get { return input; }
            set { input = value; }
        }

        /// <summary>
        /// Handles a first-triangle event by storing the nine quantized absolute coordinates of its
        /// vertices in ftdata, since there is no known neighbour to predict from. In Freelence mode
        /// it also adds the triangle's angles and lowers the three freelences, as for any other
        /// triangle.
        /// </summary>
        private void encodeTriangle(Object source, EventArgs args)
        {
            int p1, p2, p3;
            TopologyEventData tpd = (TopologyEventData)args;
            p1 = tpd.LeftCornerVertexIndex;
            p2 = tpd.RightCornerVertexIndex;
            p3 = tpd.CornerVertexIndex;
            ftdata.Add(quantizer.Quantize(points[p1].X));
            ftdata.Add(quantizer.Quantize(points[p1].Y));
            ftdata.Add(quantizer.Quantize(points[p1].Z));
            ftdata.Add(quantizer.Quantize(points[p2].X));
            ftdata.Add(quantizer.Quantize(points[p2].Y));
            ftdata.Add(quantizer.Quantize(points[p2].Z));
            ftdata.Add(quantizer.Quantize(points[p3].X));
            ftdata.Add(quantizer.Quantize(points[p3].Y));
            ftdata.Add(quantizer.Quantize(points[p3].Z));
            // Rewrites points so predictions built on this triangle use restored values; when off,
            // they use the original coordinates.
            if (distributeError)
            {
                points[p1] = this.qrPoint(points[p1]);
                points[p2] = this.qrPoint(points[p2]);
                points[p3] = this.qrPoint(points[p3]);
            }
            if (flavour == predictionFlavour.Freelence)
            {
                freelences[p1]--;
                freelences[p2]--;
                freelences[p3]--;
                double[] angles = this.getAngles(p1, p2, p3);
                angleSums[p1] += angles[0];
                angleSums[p2] += angles[1];
                angleSums[p3] += angles[2];
                if (makeLog)
                {
                    logstream.WriteLine(step + " f " + freelences[p1] + " " + freelences[p2] + " " + freelences[p3]);
                }
                step++;
                if (makeLog)
                {
                    logstream.WriteLine(step + " t " + angles[0].ToString("G17") + " " + angles[1].ToString("G17") + " " + angles[2].ToString("G17"));
                }
                step++;
            }
            if (makeLog)
            {
                logstream.WriteLine(step + " nt " + points[p1].X.ToString("G17") + " " + points[p2].X.ToString("G17") + " " + points[p3].X.ToString("G17"));
            }
            step++;
        }

        /// <summary>
        /// Returns the interior angles at p1, p2 and p3 from the current points. If any edge is
        /// shorter than delta/1000 it returns π/3 for all three, so a degenerate triangle counts as
        /// equilateral instead of normalizing a near-zero vector.
        /// </summary>
        private double[] getAngles(int p1, int p2, int p3)
        {
            double[] angles = new double[3];
            Point3D v1 = points[p2] - points[p1];
            Point3D v2 = points[p3] - points[p1];
            double w = v1.Abs();
            if (w < delta * 0.001)
            {
                return new double[] { Math.PI / 3, Math.PI / 3, Math.PI / 3 };
            }
            v1 *= 1 / w;
            w = v2.Abs();
            if (w < delta * 0.001)
            {
                return new double[] { Math.PI / 3, Math.PI / 3, Math.PI / 3 };
            }
            v2 *= 1 / w;
            angles[0] = this.angle(v1, v2);
            Point3D v3 = points[p3] - points[p2];
            w = v3.Abs();
            if (w < delta * 0.001)
            {
                return new double[] { Math.PI / 3, Math.PI / 3, Math.PI / 3 };
            }
            v3 *= 1 / w;
            // Flipping v1 to point from p2 to p1 gives the angle at p2; v2 and v3 both point into
            // p3, which gives the same angle as both pointing out.
            v1 *= -1;
            angles[1] = this.angle(v1, v3);
            angles[2] = this.angle(v2, v3);
            return angles;
        }

        /// <summary>
        /// Angle between two unit vectors from their dot product. Clamping to [-1, 1] keeps
        /// rounding, such as 1.0000000000000002 for parallel vectors, from pushing the arccos
        /// argument out of its domain.
        /// </summary>
        private double angle(Point3D v1, Point3D v2)
        {
            double dp = v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
            if (dp > 1)
                dp = 1;
            if (dp < -1)
                dp = -1;
            double alpha = AcosHelper.acos(dp);
            return alpha;
        }

        /// <summary>
        /// Quantizes and restores each coordinate, giving the position a decoder would rebuild.
        /// </summary>
        private Point3D qrPoint(Point3D i)
        {
            Point3D newi = new Point3D(quantizer.Restore(quantizer.Quantize(i.X)), quantizer.Restore(quantizer.Quantize(i.Y)), quantizer.Restore(quantizer.Quantize(i.Z)));
            return newi;
        }

        /// <summary>
        /// Memoized computeWeights. The arguments are valences, not vertex indices, so when a
        /// Tetrahedron key matches, stored weights are reused instead of recomputed.
        /// </summary>
        private double[] getWeights(int v1, int v2, int v3, int v4)
        {
            Tetrahedron t = new Tetrahedron(v1, v2, v3, v4);
            double[] w = null;
            if (this.weights.TryGetValue(t, out w))
            {
                return w;
            }
            w = this.computeWeights(v1, v2, v3, v4);
            weights[t] = w;
            return w;
        }

        /// <summary>
        /// Estimates each angle at a vertex as 2π divided by its valence. These are normalized into
        /// two angles of the known triangle and two of the predicted one, then turned into weights.
        /// v2 and v3 are the shared edge's endpoints; v1 and v4 are the vertices off it.
        /// </summary>
        private double[] computeWeights(int v1, int v2, int v3, int v4)
        {
            double alpha = 2 * Math.PI / v1;
            double beta = 2 * Math.PI / v2;
            double gamma = 2 * Math.PI / v3;
            double delta = 2 * Math.PI / v4;
            // The estimated angles are scaled so each triangle's three angles sum to pi. With
            // valences 6, 6, 6, each angle is 2*pi/6 and pAlpha = pi/3.
            double pAlpha = beta * Math.PI / (alpha + beta + gamma);
            double pBeta = gamma * Math.PI / (alpha + beta + gamma);
            double qDelta = beta * Math.PI / (beta + gamma + delta);
            double qBeta = gamma * Math.PI / (beta + gamma + delta);
            double[] ret = weightsFromAngles(pAlpha, pBeta, qDelta, qBeta);
            return ret;
        }

        /// <summary>
        /// Like computeWeights, but uses partial angle knowledge. If v2, v3 or v4 has no free
        /// triangles left, it falls back to valence estimates, which avoids dividing by a zero
        /// freelence. beta and gamma spread the angle still missing around v2 and v3 evenly over
        /// their free triangles: an angle sum of 1.2π and freelence 4 give beta = 0.8π/4 = 0.2π.
        /// </summary>
        private double[] computeFreelenceWeights(int v1, int v2, int v3, int v4, double p, double q)
        {

            if (this.freelences[v2] <= 0 || this.freelences[v3] <= 0 || this.freelences[v4] <= 0)
            {
                return this.computeWeights(this.valences[v1], this.valences[v2], this.valences[v3], this.valences[v4]);
            }

            double alpha = 0;
            alpha = 2 * Math.PI / this.valences[v1];
            double beta = (2 * Math.PI - this.angleSums[v2]) / this.freelences[v2];
            double gamma = (2 * Math.PI - this.angleSums[v3]) / this.freelences[v3];
            double delta = 2 * Math.PI / this.valences[v2];
            double epsilon = 2 * Math.PI / this.valences[v3];
            double phi = 2 * Math.PI / this.valences[v4];
            double pAlpha = delta * Math.PI / (alpha + delta + epsilon);
            double pBeta = epsilon * Math.PI / (alpha + delta + epsilon);
            // Measured angles of the known triangle at v2 and v3; p blends them with the valence
            // estimates pAlpha and pBeta.
            double[] oldAngles = this.getAngles(v2, v3, v1);
            double qAlpha = beta * Math.PI / (beta + gamma + phi);
            double qGamma = gamma * Math.PI / (beta + gamma + phi);
            double qDelta = delta * Math.PI / (delta + epsilon + phi);
            double qBeta = epsilon * Math.PI / (delta + epsilon + phi);
            // q=1 uses only free-angle estimates for the new triangle and q=0 only valence
            // estimates; with p=0 and q=0 the angles equal those of computeWeights.
            double[] ret = weightsFromAngles(oldAngles[0] * p + (1 - p) * pAlpha, oldAngles[1] * p + (1 - p) * pBeta
                , qAlpha * q + (1 - q) * qDelta, qGamma * q + (1 - q) * qBeta);
            return ret;
        }

        /// <summary>
        /// Computes weights from the same four angles via tangents, solving a 2x2 linear system
        /// with an explicit inverse; if either result exceeds 10 in magnitude, it returns {1, 1},
        /// the parallelogram weights.
        /// </summary>
        private static double[] weightsFromAnglesOld(double alpha, double beta, double gamma, double delta)
        {
            double t1 = 1 / (Math.Tan(Math.PI / 2 + alpha) - Math.Tan(-Math.PI / 2 - beta));
            double t2 = Math.Tan(alpha + Math.PI / 2) * t1;
            double t3 = 1 / (Math.Tan(Math.PI / 2 - gamma) - Math.Tan(-Math.PI / 2 + delta));
            double t4 = Math.Tan(Math.PI / 2 - gamma) * t3;
            double A11 = -t1;
            double A12 = -t1;
            double A21 = -t2;
            double A22 = 1 - t2;
            double A13 = t3 - t1;
            double A23 = t4 - t2;
            double det = A11 * A22 - A12 * A21;
            double A11I = A22;
            double A22I = A11;
            double A12I = -A12;
            double A21I = -A21;
            double detI = 1 / det;
            double alp = (A11I * A13 + A12I * A23) * detI;
            double bet = (A21I * A13 + A22I * A23) * detI;
            if (Math.Abs(alp) > 10 || Math.Abs(bet) > 10)
            {
                return new double[] { 1, 1 };
            }
            return new double[] { alp, bet };
        }

        private static double cot(double a)
        {
            return 1d / Math.Tan(a);
        }
        /// <summary>
        /// Turns the two known-triangle angles (alpha, beta) and two new-triangle angles (gamma,
        /// delta) into the weights GetPrediction applies to v3 and v2. With all four angles π/3,
        /// every cotangent is 1/√3, both weights are 1 and the prediction becomes the parallelogram
        /// rule. An angle of 0 gives an infinite cotangent and can produce NaN, which the
        /// KnownAngles and Freelence branches of GetPrediction replace.
        /// </summary>
        private static double[] weightsFromAngles(double alpha, double beta, double gamma, double delta)
        {
            double cotAl = cot(alpha);
            double cotBet = cot(beta);
            double cotGam = cot(gamma);
            double cotDel = cot(delta);
            double w1 = (cotGam + cotAl) / (cotDel + cotGam);
            double w2 = (cotDel + cotBet) / (cotDel + cotGam);
            return new double[] { w2, w1 };
        }

        /// <summary>
        /// Runs on every R, L, E and S event in Freelence mode. It adds the triangle's angles at
        /// its three corners to angleSums and lowers their freelences, so later predictions know
        /// how much angle is still free around each vertex.
        /// </summary>
        private void triangle(object sender, EventArgs args)
        {
            int p1, p2, p3, p4;
            TopologyEventData tpd = (TopologyEventData)args;
            p1 = tpd.LeftCornerVertexIndex;
            p2 = tpd.RightCornerVertexIndex;
            p3 = tpd.CornerVertexIndex;
            p4 = tpd.OpositeCornerVertexIndex;
            double[] angles = this.getAngles(p1, p2, p3);
            this.angleSums[p1] += angles[0];
            this.angleSums[p2] += angles[1];
            this.angleSums[p3] += angles[2];
            this.freelences[p1]--;
            this.freelences[p2]--;
            this.freelences[p3]--;
            if (makeLog)
            {
                logstream.WriteLine(step + " f " + freelences[p1] + " " + freelences[p2] + " " + freelences[p3]);
            }
            step++;
            if (makeLog)
            {
                logstream.WriteLine(step + " t " + angles[0].ToString("G17") + " " + angles[1].ToString("G17") + " " + angles[2].ToString("G17"));
            }
            step++;
        }

        /// <summary>
        /// Encodes the newly reached vertex p4, predicted from the known triangle whose corner p1
        /// lies opposite the shared edge p2-p3. The residual is quantized per axis into data, then
        /// p4 is replaced by its reconstruction.
        /// </summary>
        private void predictAndEncode(object sender, EventArgs args)
        {
            int p1, p2, p3, p4;
            TopologyEventData tpd = (TopologyEventData)args;
            p2 = tpd.LeftCornerVertexIndex;
            p3 = tpd.RightCornerVertexIndex;
            p4 = tpd.CornerVertexIndex;
            p1 = tpd.OpositeCornerVertexIndex;
            Point3D pred = this.GetPrediction(p1, p2, p3, p4);
            Point3D err = points[p4] - pred;
            int k = quantizer.Quantize(err.X);
            data.Add(k);
            int k2 = quantizer.Quantize(err.Y);
            data.Add(k2);
            int k3 = quantizer.Quantize(err.Z);
            data.Add(k3);
            // Residual components beyond a million quantization steps only print a console
            // message; encoding goes on with them.
            if (k > 1000000 || k2 > 1000000 || k3 > 1000000 || k < -1000000 || k2 < -1000000 || k3 < -1000000)
            {
                Console.WriteLine("Error");
            }
            // The stored point becomes prediction plus restored residual, the value a decoder
            // gets, so later predictions and angle sums stay in step with the decoder.
            points[p4] = pred + new Point3D(quantizer.Restore(k), quantizer.Restore(k2), quantizer.Restore(k3));
            if (flavour == predictionFlavour.Freelence)
            {
                // The new triangle p2, p3, p4 becomes known, with its angles measured on the
                // reconstructed p4.
                double[] angles = this.getAngles(p2, p3, p4);
                this.angleSums[p2] += angles[0];
                this.angleSums[p3] += angles[1];
                this.angleSums[p4] += angles[2];
                this.freelences[p2]--;
                this.freelences[p3]--;
                this.freelences[p4]--;
            }
            if (makeLog && flavour == predictionFlavour.Freelence)
            {
                logstream.WriteLine(step + " f " + freelences[p2] + " " + freelences[p3] + " " + freelences[p4]);
            }
            step++;
            if (makeLog)
            {
                logstream.WriteLine(step + " p " + points[p1].X.ToString("G17") + " " + points[p2].X.ToString("G17") + " "
                    + points[p3].X.ToString("G17") + " " + pred.X.ToString("G17"));
            }
            step++;
        }

        /// <summary>
        /// Predicts v4 from the known triangle whose v1 lies opposite the shared edge v2-v3.
        /// Parallelogram reflects v1 across the edge midpoint: v1=(0,0,0), v2=(1,0,0), v3=(0,1,0)
        /// gives (1,1,0). The other flavours use w0*v3 + w1*v2 + (1-w0-w1)*v1, whose weights sum to
        /// 1, so the prediction follows the mesh under translation.
        /// </summary>
        private Point3D GetPrediction(int v1, int v2, int v3, int v4)
        {
            Point3D pred = new Point3D(0, 0, 0);
            double[] ws = null;
            switch (flavour)
            {
                case predictionFlavour.Paralellogram:
                    pred = this.points[v3] + this.points[v2] - this.points[v1];
                    break;
                case predictionFlavour.ValenceAngles:
                    ws = getWeights(this.valences[v1], this.valences[v3], this.valences[v2], this.valences[v4]);
                    pred = ws[0] * this.points[v3] + ws[1] * this.points[v2] + (1 - ws[0] - ws[1]) * this.points[v1];
                    break;
                case predictionFlavour.KnownAngles:
                    ws = this.getWeights(this.valences[v1], this.valences[v3], this.valences[v2], this.valences[v4], v1, v3, v2, this.pParameter);
                    pred = ws[0] * this.points[v3] + ws[1] * this.points[v2] + (1 - ws[0] - ws[1]) * this.points[v1];
                    // A NaN weight falls back to {1, 1}, the parallelogram prediction.
                    if (double.IsNaN(ws[0]) || double.IsNaN(ws[1]))
                    {
                        ws = new double[] { 1, 1 };
                        pred = ws[0] * this.points[v3] + ws[1] * this.points[v2] + (1 - ws[0] - ws[1]) * this.points[v1];
                    }
                    break;
                case predictionFlavour.Freelence:
                    ws = computeFreelenceWeights(v1, v3, v2, v4, this.pParameter, this.qParameter);
                    pred = ws[0] * this.points[v3] + ws[1] * this.points[v2] + (1 - ws[0] - ws[1]) * this.points[v1];
                    if (double.IsNaN(ws[0]) || double.IsNaN(ws[1]))
                    {
                        ws = new double[] { 1, 1 };
                        pred = ws[0] * this.points[v3] + ws[1] * this.points[v2] + (1 - ws[0] - ws[1]) * this.points[v1];
                    }
                    break;
                    
            }
            return pred;
        }

        /// <summary>
        /// KnownAngles weights: measures the known triangle's actual angles at i2 (between the
        /// edges to i1 and i3) and at i3, and blends each with its valence estimate by p. The new
        /// triangle's angles remain valence estimates. p=1 uses only the measured angles; p=0 gives
        /// the same result as computeWeights.
        /// </summary>
        private double[] getWeights(int v1, int v2, int v3, int v4, int i1, int i2, int i3, double p)
        {
            Point3D iv1 = this.points[i1] - this.points[i2];
            Point3D iv2 = this.points[i3] - this.points[i2];
            // Clamped as in angle(), since the normalized dot product can round just outside [-1,
            // 1].
            double dp = iv1.DotProduct(iv2) / (iv1.Abs() * iv2.Abs());
            if (dp > 1)
            {
                dp = 1;
            }
            if (dp < -1)
            {
                dp = -1;
            }
            iv1 = this.points[i1] - this.points[i3];
            iv2 = this.points[i2] - this.points[i3];
            double dp2 = iv1.DotProduct(iv2) / (iv1.Abs() * iv2.Abs());
            if (dp2 > 1)
            {
                dp2 = 1;
            }
            if (dp2 < -1)
            {
                dp2 = -1;
            }
            double alpha = 2 * Math.PI / v1;
            double beta = 2 * Math.PI / v2;
            double gamma = 2 * Math.PI / v3;
            double delta = 2 * Math.PI / v4;
            double measuredAlpha = AcosHelper.acos(dp);
            double measuredBeta = AcosHelper.acos(dp2);
            double pAlpha = beta * Math.PI / (alpha + beta + gamma);
            double pBeta = gamma * Math.PI / (alpha + beta + gamma);
            double qDelta = beta * Math.PI / (beta + gamma + delta);
            double qBeta = gamma * Math.PI / (beta + gamma + delta);
            double[] ret = weightsFromAngles(measuredAlpha * p + (1 - p) * pAlpha, measuredBeta * p + (1 - p) * pBeta, qDelta, qBeta);
            return ret;
        }

        /// <summary>
        /// Written to the output header after any automatic search in Execute.
        /// </summary>
        public double PParameter
        {
            get { return pParameter; }
            set { pParameter = value; }
        }
        public double QParameter
        {
            get { return qParameter; }
            set { qParameter = value; }
        }
    }
}
