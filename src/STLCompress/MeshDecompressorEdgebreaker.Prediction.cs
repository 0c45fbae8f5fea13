/*
 * Rebuilds each new vertex during decoding from an already decoded neighbouring triangle plus a
 * quantized residual. predictAndDecode takes the four vertex indices of a topology event,
 * GetPrediction forms a prediction according to flavour, and the next three restored values from
 * data are added to it. The weighted flavours compute we[0]·right + we[1]·left + (1 − we[0] −
 * we[1])·opposite, with weights derived from estimated triangle angles through cotangents; weights
 * {1, 1} reduce this to the parallelogram rule. For Freelence, triangle and predictAndDecode add
 * angles to angleSums and decrement freelences per vertex, so each prediction depends on every
 * event handled before it.
 */
using System;
using System.Linq;
using System.IO;

namespace STLCompress {
    public partial class MeshDecompressorEdgebreaker {

        /// <summary>
        /// automatic P and Q choice
        /// </summary>
        bool autoPQ = true;

        /// <summary>
        /// How many vertices to test in testing P and Q
        /// </summary>
        int testCount = 1000;
        /// <summary>
        /// File which to decompress
        /// </summary>
        string fileName = "";

        AcosHelper helper = new AcosHelper();

        /// <summary>
        /// Blend factors in [0, 1]: p is used by KnownAngles, and p and q are both used by
        /// Freelence. Execute replaces these defaults with the values read from the file header.
        /// </summary>
        double pParameter = 0.5;
        double qParameter = 0.5;
        public double PParameter {
            get {
                return pParameter;
            }
            set {
                pParameter = value;
            }
        }

        public double QParameter {
            get {
                return qParameter;
            }
            set {
                qParameter = value;
            }
        }

        /// <summary>
        /// log output
        /// </summary>
        StreamWriter logstream;
        /// <summary>
        /// sum of prediction residuals
        /// </summary>
        double residusum = 0;


        /// <summary>
        /// Both vectors are expected to be unit length, so the dot product is the cosine of their
        /// angle. Rounding can push it slightly past ±1, and the clamp keeps it within the domain
        /// of acos.
        /// </summary>
        double angle(Point3D v1, Point3D v2) {
            double d = v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
            // handle rounding errors
            if (d > 1)
                d = 1;
            if (d < -1)
                d = -1;
            return AcosHelper.acos(d);
        }

        /// <summary>
        /// Is this point properly restored
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        Point3D qrPoint(Point3D i) {
            // Quantizes and then restores each coordinate separately, giving the point snapped to
            // the quantizer's grid.
            Point3D ret;
            ret = new Point3D(quantizer.Restore(quantizer.Quantize(i.X)),
                                quantizer.Restore(quantizer.Quantize(i.Y)),
                                quantizer.Restore(quantizer.Quantize(i.Z))
                                );
            return ret;
        }

        /// <summary>
        /// Calculate and/or remember weights for one tetrahedron
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="v3"></param>
        /// <param name="v4"></param>
        /// <returns></returns>
        private double[] getWeights(int v1, int v2, int v3, int v4) {
            // The cache key is built from the four arguments, and GetPrediction passes valences
            // rather than vertex indices. Tetrahedra whose valences form an equal key therefore
            // share one weight pair.
            Tetrahedron t = new Tetrahedron(v1, v2, v3, v4);
            double[] we = null;
            if (weights.TryGetValue(t, out we)) {
                return we;
            }
            we = computeWeights(v1, v2, v3, v4);
            weights[t] = we;
            return we;
        }


        /// <summary>
        /// Weights which satisfy the opposite angle aproach
        /// </summary>
        /// <param name="v0"></param>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="v3"></param>
        /// <returns></returns>
        private double[] computeWeights(int v0, int v1, int v2, int v3) {
            // Each vertex of valence v gets a nominal corner angle of 2π/v, and a triangle's three
            // angles are scaled so they sum to π. Example with all valences 6: every av is π/3,
            // alpha = (π/3)·π/π = π/3, and weightsFromAngles with four angles of π/3 returns {1,
            // 1}, the parallelogram weights.
            double av0 = Math.PI * 2 / v0;
            double av1 = Math.PI * 2 / v1;
            double av2 = Math.PI * 2 / v2;
            double av3 = Math.PI * 2 / v3;

            double alpha = av1 * Math.PI / (av0 + av1 + av2);
            double beta = av2 * Math.PI / (av0 + av1 + av2);
            double gamma = av1 * Math.PI / (av1 + av2 + av3);
            double delta = av2 * Math.PI / (av1 + av2 + av3);

            return weightsFromAngles(alpha, beta, gamma, delta);
        }
        /// <summary>
        /// Weights which satisfy the opposite angle aproach
        /// </summary>
        /// <param name="v0"></param>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="v3"></param>
        /// <returns></returns>
        private double[] computeFreelenceWeights(int v0, int v1, int v2, int v3, double pParameter, double qParameter) {
            // If any of these vertices has no free triangles left, the remaining-angle estimate
            // would divide by zero or turn negative, so the valence-only weights are used instead.
            if (freelences[v1] <= 0 || freelences[v2] <= 0 || freelences[v3] <= 0)
                return computeWeights(valences[v0], valences[v1], valences[v2], valences[v3]);
            double av0 = Math.PI * 2 / valences[v0];
            // The angle still unclaimed at a vertex is shared evenly among its triangles not yet
            // counted. Example: angleSums 4.0 and 2 free triangles give (6.283 − 4.0)/2 ≈ 1.14.
            double av1 = (Math.PI * 2 - (angleSums[v1])) / freelences[v1];
            double av2 = (Math.PI * 2 - (angleSums[v2])) / freelences[v2];
            double av3 = Math.PI * 2 / valences[v1];
            double av4 = Math.PI * 2 / valences[v2];
            double av5 = Math.PI * 2 / valences[v3];

            // These are valence-only estimates for the corners at v1 and v2 of the decoded
            // triangle (v0, v1, v2).
            double pAlpha = av3 * Math.PI / (av0 + av3 + av4);
            double pBeta = av4 * Math.PI / (av0 + av3 + av4);
            // These are the measured angles of that triangle: ges[0] at v1 and ges[1] at v2.
            // getAngles returns π/3 for all three corners when an edge is shorter than
            // delta·0.001.
            double[] ges = getAngles(v1, v2, v0);
            // For the triangle (v1, v2, v3) being predicted, qAlpha and qGamma use the
            // remaining-angle estimates at v1 and v2, while qDelta and qBeta use valences alone.
            double qAlpha = av1 * Math.PI / (av1 + av2 + av5);
            double qGamma = av2 * Math.PI / (av1 + av2 + av5);
            double qDelta = av3 * Math.PI / (av3 + av4 + av5);
            double qBeta = av4 * Math.PI / (av3 + av4 + av5);
            // p blends measured against valence angles in the known triangle, and q blends
            // remaining-angle against valence angles in the new one. Example: p = 0.5 with a
            // measured 1.0 and an estimate of 1.2 gives 1.1.
            return weightsFromAngles(ges[0] * pParameter + (1 - pParameter) * pAlpha, ges[1] * pParameter + (1 - pParameter) * pBeta, qAlpha * qParameter + (1 - qParameter) * qDelta, qGamma * qParameter + (1 - qParameter) * qBeta);
        }

        /// <summary>
        /// Weights which satisfy the opposite angle aproach
        /// </summary>
        /// <param name="alpha"></param>
        /// <param name="beta"></param>
        /// <param name="gamma"></param>
        /// <param name="delta"></param>
        /// <returns></returns>
        private static double[] weightsFromAnglesOld(double alpha, double beta, double gamma, double delta) {

            // beta at l, alpha at c, gamma at r
            // cr = ol/(ol + or)

            double orr = 1 / (Math.Tan(Math.PI / 2 + alpha) - Math.Tan(-Math.PI / 2 - beta));
            double odr = Math.Tan(alpha + Math.PI / 2) * orr;

            double orl = 1 / (Math.Tan(Math.PI / 2 - gamma) - Math.Tan(-Math.PI / 2 + delta));
            double odl = Math.Tan(Math.PI / 2 - gamma) * orl;


            double odl1 = -orr;
            double odl2 = -orr;
            double odr1 = -odr;
            double odr2 = 1 - odr;
            double orr1 = orl - orr;
            double orr2 = odl - odr;

            // Solves the 2×2 system above by Cramer's rule. Solutions larger than 10 in magnitude
            // are replaced by the parallelogram weights {1, 1}.
            double delt = odl1 * odr2 - odl2 * odr1;
            double r1 = (orr1 * odr2 - odl2 * orr2) / delt;
            double r12 = (odl1 * orr2 - orr1 * odr1) / delt;

            if (Math.Abs(r1) > 10 || Math.Abs(r12) > 10)
                return new double[2] { 1, 1 };
            return new double[2] { r1, r12 };
        }


        /// <summary>
        /// Try to compute cot as 1/tan
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        static double cot(double a) {
            // At a = 0 this is infinite and near a = π/2 it is close to 0, which can make the
            // weights below infinite or NaN.
            return 1 / Math.Tan(a);
        }



        /// <summary>
        /// Weights which satisfy the opposite angle aproach
        /// </summary>
        /// <param name="alpha"></param>
        /// <param name="beta"></param>
        /// <param name="gamma"></param>
        /// <param name="delta"></param>
        /// <returns></returns>
        private static double[] weightsFromAngles(double alpha, double beta, double gamma, double delta) {


            double fa = cot(alpha);
            double fl = cot(beta);
            double fr = cot(gamma);
            double fd = cot(delta);

            // Returns {odr, orr}: in GetPrediction odr weights points[v3] and orr weights
            // points[v2]. With four equal cotangents both weights are 1.
            double orr = (fr + fa) / (fd + fr);
            double odr = (fd + fl) / (fd + fr);
            double[] ret = new double[2] { odr, orr };
            return ret;
        }

        /// <summary>
        /// compute angles of free corners
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void triangle(object sender, EventArgs args) {
            // Handles the R, L, E and S events for Freelence. Each triangle's three corner angles
            // are added to angleSums and each corner's free count is lowered, so later
            // remaining-angle estimates account for this triangle.
            int a, b, c, o;
            TopologyEventData et = (TopologyEventData)args;

            a = et.LeftCornerVertexIndex;
            b = et.RightCornerVertexIndex;
            c = et.CornerVertexIndex;
            o = et.OpositeCornerVertexIndex;

            double[] ret = getAngles(a, b, c);

            angleSums[a] += ret[0];


            angleSums[b] += ret[1];

            angleSums[c] += ret[2];

            freelences[a]--;
            freelences[b]--;
            freelences[c]--;

            if (makeLog) {

                logstream.WriteLine(step + " f " + freelences[a] + " " + freelences[b] + " " + freelences[c]);
            }
            // step advances twice per call whether or not a log is written.
            step++;


            if (makeLog) {
                logstream.WriteLine(step + " t " + ret[0].ToString("G17") + " " + ret[1].ToString("G17") + " " + ret[2].ToString("G17"));
            }
            step++;
        }

        /// <summary>
        /// Predict vertex possitions and decode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void predictAndDecode(object sender, EventArgs args) {

            // The prediction is formed before this triangle's angles are counted, and residuals
            // are read from data strictly in event order, three per vertex.
            int v0, v1, v2, v3;
            TopologyEventData e = (TopologyEventData)args;
            {
                v1 = e.LeftCornerVertexIndex;
                v2 = e.RightCornerVertexIndex;
                v3 = e.CornerVertexIndex;
                v0 = e.OpositeCornerVertexIndex;



            }
            // Inside GetPrediction these arguments become the opposite, left and right corners and
            // then the new corner.
            Point3D prediction = GetPrediction(v0, v1, v2, v3);
            // data is what was written on output
            Point3D inerror = new Point3D(-1000, 0, 0);
            // All three values read must be there.
            if (datapos + 2 < data.Length) {
                inerror = new Point3D(
                            quantizer.Restore(data[datapos]),
                            quantizer.Restore(data[datapos + 1]),
                            quantizer.Restore(data[datapos + 2]));
            } else {
                throw new InvalidDataException("Residual data ended before all vertices were decoded.");
            }
            datapos += 3;
            //decode vertex
            points[v3] = prediction + inerror;

            // This can run only after points[v3] is set, because getAngles needs all three
            // positions.
            if (flavour == predictionFlavour.Freelence) {
                double[] ret = getAngles(v1, v2, v3);
                angleSums[v1] += ret[0];

                angleSums[v2] += ret[1];

                angleSums[v3] += ret[2];
                freelences[v1]--;
                freelences[v2]--;
                freelences[v3]--;
            }

            if (makeLog) {
                logstream.WriteLine(step + " f " + freelences[v1] + " " + freelences[v2] + " " + freelences[v3]);
            }
            step++;


            if (makeLog) {
                logstream.WriteLine(step + " p " + points[v0].X.ToString("G17") + " " + points[v1].X.ToString("G17") + " " + points[v2].X.ToString("G17") + " " + prediction.X.ToString("G17"));
            }
            step++;
        }

        /// <summary>
        /// make prediction based on corners of one triangle
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="v3"></param>
        /// <param name="v4"></param>
        /// <returns></returns>
        private Point3D GetPrediction(int v1, int v2, int v3, int v4) {
            Point3D retVal = new Point3D(0, 0, 0);
            double[] we = null;
            switch (flavour) {
                case predictionFlavour.Paralellogram:
                    // This reflects the opposite vertex across the shared edge: right + left −
                    // opposite.
                    retVal = (points[v3] + points[v2] - points[v1]);
                    break;


                case predictionFlavour.ValenceAngles:

                    // The argument order (opposite, right, left, new) matches computeWeights'
                    // v0..v3, so alpha is the angle at the right vertex.
                    we = getWeights(valences[v1], valences[v3], valences[v2], valences[v4]);
                    retVal = (we[0] * points[v3] + we[1] * points[v2] + ((1 - we[0]) - we[1]) * points[v1]);
                    break;


                case predictionFlavour.KnownAngles:
                    we = getWeights(valences[v1], valences[v3], valences[v2], valences[v4], v1, v3, v2, pParameter);
                    retVal = (we[0] * points[v3] + we[1] * points[v2] + ((1 - we[0]) - we[1]) * points[v1]);

                    // NaN weights fall back to {1, 1}, which turns the combination into the
                    // parallelogram rule.
                    if (Double.IsNaN(we[1]) || Double.IsNaN(we[0])) {
                        we = new double[2] { 1, 1 };
                        retVal = (we[0] * points[v3] + we[1] * points[v2] + ((1 - we[0]) - we[1]) * points[v1]);
                    }
                    break;

                case predictionFlavour.Freelence:
                    we = computeFreelenceWeights(v1, v3, v2, v4, this.pParameter, this.qParameter);
                    retVal = (we[0] * points[v3] + we[1] * points[v2] + ((1 - we[0]) - we[1]) * points[v1]);

                    if (double.IsNaN(we[1]) || double.IsNaN(we[0])) {
                        we = new double[2] { 1, 1 };
                        retVal = (we[0] * points[v3] + we[1] * points[v2] + ((1 - we[0]) - we[1]) * points[v1]);
                    }
                    break;

            }
            return retVal;
        }


        /// <summary>
        /// With a known angle get weights from one tetrahedron (i1 i2 i3 form the triangle)
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="v3"></param>
        /// <param name="v4"></param>
        /// <param name="i1"></param>
        /// <param name="i2"></param>
        /// <param name="i3"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        private double[] getWeights(int v1, int v2, int v3, int v4, int i1, int i2, int i3, double p) {
            // This is the cosine of the angle at i2 between the edges to i1 and i3, clamped to
            // [−1, 1].
            Point3D v1i2 = (points[i1] - points[i2]);
            Point3D v3i2 = points[i3] - points[i2];
            double dot = v1i2.DotProduct(v3i2) / (v1i2.Abs() * v3i2.Abs());

            if (dot > 1)
                dot = 1;
            if (dot < -1)
                dot = -1;

            v1i2 = (points[i1] - points[i3]);
            v3i2 = points[i2] - points[i3];
            double dotd = v1i2.DotProduct(v3i2) / (v1i2.Abs() * v3i2.Abs());

            if (dotd > 1)
                dotd = 1;
            if (dotd < -1)
                dotd = -1;

            double av0 = Math.PI * 2 / v1;
            double av1 = Math.PI * 2 / v2;
            double av2 = Math.PI * 2 / v3;
            double av3 = Math.PI * 2 / v4;


            double measuredAlpha = AcosHelper.acos(dot);
            double measuredBeta = AcosHelper.acos(dotd);

            // Only the known triangle's two angles are blended with measurements by p; gama and
            // epsilon for the new triangle come from valences alone.
            double alpha = av1 * Math.PI / (av0 + av1 + av2);
            double beta = av2 * Math.PI / (av0 + av1 + av2);
            double gama = av1 * Math.PI / (av1 + av2 + av3);
            double epsilon = av2 * Math.PI / (av1 + av2 + av3);

            double[] ret = weightsFromAngles(measuredAlpha * p + (1 - p) * alpha, measuredBeta * p + (1 - p) * beta, gama, epsilon);
            return ret;
        }
    }

}
