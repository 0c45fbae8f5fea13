/*
 * Holds an indexed triangle mesh and builds a corner table over it. Corner 3i+k belongs to
 * triangle i; opposite links corners across shared edges, and incidentCorner gives one corner per
 * vertex. initCornerTable fills both arrays from consistently oriented triangles, and VV, VF and
 * isOnBorder walk a vertex's triangle fan through the opposite links. RemoveComplexVertices splits
 * vertices whose triangles form several separate fans, then rebuilds the table.
 * swapComponentFirstTriangles groups triangles into edge-connected components and moves a triangle
 * that passes isGoodStart to each component's lowest index. Corner queries need initCornerTable to
 * have run on the current triangles; the two mesh-changing methods build the table themselves when
 * opposite is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using STLCompress;
namespace STLCompress
{
    /// <summary>
    /// Ordered vertex pair used as a dictionary key when matching triangle edges; (a,b) and (b,a)
    /// are distinct keys, because Equals compares v1 with v1 and v2 with v2.
    /// </summary>
    struct Edge
    {
        public int v1;
        public int v2;
        /// <summary>
        /// Mixes the two indices, e.g. (3,2) gives 3 + 20000 = 20003; different pairs can collide
        /// once indices reach 10000, and Equals then tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return this.v1 + this.v2 * 10000;
        }
        public Edge(int v1, int v2)
        {
            this.v1 = v1;
            this.v2 = v2;
        }
        public override bool Equals(object obj)
        {
            if (obj is Edge)
            {
                Edge other = (Edge)obj;
                if (this.v1 == other.v1 && this.v2 == other.v2)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }
    }
    public class TriangleMesh
    {
        private Point3D[] points = null;
        private Triangle[] triangles = null;
        /// <summary>
        /// For each corner, the corner across the edge opposite it in the adjacent triangle, or -1
        /// when that edge is on the border.
        /// </summary>
        private int[] opposite = null;
        /// <summary>
        /// For each vertex, one corner whose vertex it is; every fan walk starts there.
        /// </summary>
        private int[] incidentCorner = null;
        public Point3D[] Points
        {
            get { return points; }
            set { points = value; }
        }
        public Triangle[] Triangles
        {
            get { return triangles; }
            set { triangles = value; }
        }
        public TriangleMesh()
        { }

        #region toString
        /// <summary>
        /// Reports the type name and the point and triangle counts, one per CRLF-terminated line,
        /// skipping arrays that are null.
        /// </summary>
        public override string ToString()
        {
            string ret = this.GetType().FullName + ":\r\n";
            if (points != null)
            {
                ret = ret + "points: " + points.Length + "\r\n";
            }
            if (triangles != null)
            {
                ret = ret + "triangles: " + triangles.Length + "\r\n";
            }
            return ret;
        }
        #endregion toString

        #region corner table
        /// <summary>
        /// Next corner within the same triangle, cycling local positions 0→1→2→0, e.g. n(5) = 3.
        /// </summary>
        private int n(int c)
        {
            if (c % 3 == 2)
            {
                return c - 2;
            }
            return c + 1;
        }

        /// <summary>
        /// Previous corner within the triangle, the inverse of n, e.g. p(3) = 5.
        /// </summary>
        private int p(int c)
        {
            if (c % 3 == 0)
            {
                return c + 2;
            }
            return c - 1;
        }

        /// <summary>
        /// Vertex of a corner: local position 0 is V3, 1 is V1 and 2 is V2, so corner c faces the
        /// edge from v(n(c)) to v(p(c)); for corner 3i that is V1 to V2.
        /// </summary>
        private int v(int c)
        {
            int triangle = c / 3;
            if (c % 3 == 0)
            {
                return triangles[triangle].V3;
            }
            else if (c % 3 == 1)
            {
                return triangles[triangle].V1;
            }
            else if (c % 3 == 2)
            {
                return triangles[triangle].V2;
            }
            return -1;
        }

        /// <summary>
        /// Lists the vertices joined to vertex by an edge, in fan order. It starts with
        /// v(p(initcorner)) and turns through the triangles sharing an edge with the current one.
        /// If the fan closes, the walk stops back at the start triangle; if it meets a border, it
        /// adds v(n(initcorner)) and sweeps the other way from the start. Only the fan holding
        /// incidentCorner[vertex] is seen.
        /// </summary>
        public int[] VV(int vertex)
        {
            List<int> neighbours = new List<int>();
            int initcorner = incidentCorner[vertex];
            neighbours.Add(this.v(p(initcorner)));
            // Corner across the edge joining vertex to v(p(initcorner)), which lies in the next
            // triangle of the fan.
            int c = opposite[n(initcorner)];
            while (c != -1)
            {
                // c is in the starting triangle again, so the fan is closed and every neighbour
                // has been added.
                if (n(c) == initcorner)
                {
                    break;
                }
                neighbours.Add(v(c));
                c = opposite[p(c)];
            }
            // Only an open fan reaches -1; the rest of it lies on the other side of the start
            // triangle.
            if (c == -1)
            {
                neighbours.Add(v(n(initcorner)));
                c = opposite[p(initcorner)];
                while (c != -1)
                {
                    if (p(c) == initcorner)
                    {
                        break;
                    }
                    neighbours.Add(v(c));
                    c = opposite[n(c)];
                }
            }
            return neighbours.ToArray();
        }

        /// <summary>
        /// Same walk as VV, but it collects triangle indices (corner / 3), starting with the
        /// triangle of incidentCorner[vertex]. Each triangle of that single fan appears once, so
        /// the length equals the fan's triangle count.
        /// </summary>
        public int[] VF(int vertex)
        {
            List<int> neighbours = new List<int>();
            int initcorner = incidentCorner[vertex];
            neighbours.Add(initcorner / 3);
            int c = opposite[n(initcorner)];
            while (c != -1)
            {
                if (n(c) == initcorner)
                {
                    break;
                }
                neighbours.Add(c / 3);
                c = opposite[p(c)];
            }
            if (c == -1)
            {
                // The start triangle is already listed, so the second sweep adds only the
                // triangles beyond it.
                c = opposite[p(initcorner)];
                while (c != -1)
                {
                    if (p(c) == initcorner)
                    {
                        break;
                    }
                    neighbours.Add(c / 3);
                    c = opposite[n(c)];
                }
            }
            return neighbours.ToArray();
        }
        /// <summary>
        /// Fan walk from a given corner instead of incidentCorner. It reads only opposite and
        /// corner arithmetic, never vertex ids, so it still works after triangles have been
        /// renumbered to a new vertex.
        /// </summary>
        public int[] VF(int vertex, int initCorner)
        {

            List<int> neighbours = new List<int>();
            neighbours.Add(initCorner / 3);
            int c = opposite[n(initCorner)];
            while (c != -1)
            {
                if (n(c) == initCorner)
                {
                    break;
                }
                neighbours.Add(c / 3);
                c = opposite[p(c)];
            }
            if (c == -1)
            {
                c = opposite[p(initCorner)];
                while (c != -1)
                {
                    if (p(c) == initCorner)
                    {
                        break;
                    }
                    neighbours.Add(c / 3);
                    c = opposite[n(c)];
                }
            }
            return neighbours.ToArray();
        }

        /// <summary>
        /// True when the walk from incidentCorner[vertex] in the first direction reaches a border
        /// edge (-1) before returning to the start triangle.
        /// </summary>
        public bool isOnBorder(int vertex)
        {
            int initCorner = incidentCorner[vertex];
            int c = opposite[n(initCorner)];
            while (c != -1)
            {
                if (n(c) == initCorner)
                {
                    break;
                }
                c = opposite[p(c)];
            }
            return c == -1;
        }
        /// <summary>
        /// Builds opposite and incidentCorner from triangles. Each corner is paired with the corner
        /// of the neighbouring triangle that runs the same edge in the reverse direction. Two
        /// triangles that run an edge in the same direction raise an exception.
        /// </summary>
        public void initCornerTable()
        {
            Dictionary<Edge, int> dictionary = new Dictionary<Edge, int>();
            // Every corner starts as a border corner; only edges found in both directions get
            // linked.
            opposite = new int[triangles.Length * 3];
            for (int i = 0; i < opposite.Length; i++)
            {
                opposite[i] = -1;
            }
            incidentCorner = new int[points.Length];
            for (int i = 0; i < triangles.Length; i++)
            {
                Triangle t = triangles[i];
                // Corner 3i has vertex V3 and faces edge V1→V2; the next two corners follow the
                // same pattern for V1 and V2.
                Edge e = new Edge(t.V1, t.V2);
                int cornerIndex = 3 * i;
                e = this.processEdge(dictionary, e, cornerIndex);
                // Each vertex keeps the last corner that refers to it. A vertex used by no
                // triangle keeps 0 and is left alone by RemoveComplexVertices.
                incidentCorner[t.V3] = cornerIndex;

                e = new Edge(t.V2, t.V3);
                cornerIndex = 3 * i + 1;
                e = this.processEdge(dictionary, e, cornerIndex);
                incidentCorner[t.V1] = cornerIndex;

                e = new Edge(t.V3, t.V1);
                cornerIndex = 3 * i + 2;
                e = this.processEdge(dictionary, e, cornerIndex);
                incidentCorner[t.V2] = cornerIndex;
            }
        }

        /// <summary>
        /// The dictionary maps the reverse of each unmatched edge to its corner, so a later
        /// triangle running that edge the other way finds it directly. Example: triangle 0 stores
        /// (V2,V1) at corner 0; triangle 4 with edge V2→V1 at corner 13 then sets opposite[13]=0
        /// and opposite[0]=13.
        /// </summary>
        private Edge processEdge(Dictionary<Edge, int> dictionary, Edge e, int cornerIndex)
        {
            if (dictionary.ContainsKey(e))
            {
                int valueIndex = dictionary[e];
                opposite[cornerIndex] = valueIndex;
                opposite[valueIndex] = cornerIndex;
            }
            else
            {
                // If the reverse key is already present, an earlier triangle runs this same edge
                // in the same direction, which the pairing cannot represent.
                Edge opposite = new Edge(e.v2, e.v1);
                if (dictionary.ContainsKey(opposite))
                {
                    throw new Exception("Non-manifold mesh at the input.");
                }
                dictionary.Add(opposite, cornerIndex);
            }
            return e;
        }

        /// <summary>
        /// This method split complex vertices,
        /// that have multiple disconnected adjacent triangle fans,
        /// into vertex duplicates which will
        /// have only one triangle fan.
        /// </summary>
        public void RemoveComplexVertices()
        {
            // Every triangle using each vertex, whichever fan it belongs to; this count is
            // compared with VF's single-fan count to detect split vertices.
            List<int>[] incidentTriangles = new List<int>[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                incidentTriangles[i] = new List<int>();
            }
            for (int i = 0; i < triangles.Length; i++)
            {
                Triangle t = triangles[i];
                incidentTriangles[t.V1].Add(i);
                incidentTriangles[t.V2].Add(i);
                incidentTriangles[t.V3].Add(i);
            }
            if (opposite == null)
            {
                this.initCornerTable();
            }
            List<Point3D> newPoints = new List<Point3D>();
            for (int i = 0; i < points.Length; i++)
            {
                int[] fndNbs = this.VF(i);
                // Fewer fan triangles than incident triangles means the vertex joins separate
                // fans. Unused vertices are skipped by the Count check. Example: a vertex in 6
                // triangles whose fan from incidentCorner holds 4 is complex.
                if (incidentTriangles[i].Count > 0 && fndNbs.Length != incidentTriangles[i].Count)
                {
                    // The next free vertex index lies past the original points and the copies
                    // already queued, so indices handed out by successive calls never overlap.
                    newPoints.AddRange(this.resolveComplexVertex(i, incidentTriangles[i], fndNbs, points.Length + newPoints.Count));
                }
            }
            if (newPoints.Count > 0)
            {
                // New vertices are appended after the originals, which keeps every existing index
                // unchanged.
                Point3D[] newPointsArr = new Point3D[points.Length + newPoints.Count];
                for (int i = 0; i < points.Length; i++)
                {
                    newPointsArr[i] = points[i];
                }
                for (int i = 0; i < newPoints.Count; i++)
                {
                    newPointsArr[points.Length + i] = newPoints[i];
                }
                points = newPointsArr;
                // The split vertices need their own incident corners.
                this.initCornerTable();
            }
        }

        /// <summary>
        /// Moves a triangle that is a good start to the first
        /// position of each connected component.
        /// </summary>
        public void swapComponentFirstTriangles()
        {
            if (opposite == null)
            {
                this.initCornerTable();
            }
            int compCount = 0;
            // Component ids are numbered in order of each component's lowest triangle index.
            int[] tcomp = getTriangleComponent(out compCount);
            int[] firstTriangle = new int[compCount];
            int[] goodStart = new int[compCount];
            for (int i = 0; i < compCount; i++)
            {
                firstTriangle[i] = -1;
                goodStart[i] = -1;
            }
            // Scanning upward makes firstTriangle the lowest index of each component, and
            // goodStart its lowest-index triangle that passes isGoodStart.
            for (int i = 0; i < triangles.Length; i++)
            {
                if (firstTriangle[tcomp[i]] == -1)
                {
                    firstTriangle[tcomp[i]] = i;
                }
                if (goodStart[tcomp[i]] == -1 && isGoodStart(i))
                {
                    goodStart[tcomp[i]] = i;
                }
            }
            for (int i = 0; i < compCount; i++)
            {
                if (firstTriangle[i] == -1)
                {
                    throw new Exception("Component start not found");
                }
                if (goodStart[i] == -1)
                {
                    throw new Exception("Good component start not found");
                }
                // Both triangles belong to the same component, so other components' slots are
                // untouched. The swap moves triangles without changing opposite or incidentCorner,
                // whose corners still refer to the old positions.
                if (firstTriangle[i] != goodStart[i])
                {
                    Triangle tmpTriangle = triangles[firstTriangle[i]];
                    triangles[firstTriangle[i]] = triangles[goodStart[i]];
                    triangles[goodStart[i]] = tmpTriangle;
                }

            }
        }
        /// <summary>
        /// Checks the border characteristics of a triangle.
        /// </summary>
        /// <param name="i">Triangle index</param>
        /// <returns>Check, if given triangle has good
        /// characteristics for being the first triangle in a
        /// shell.</returns>
        private bool isGoodStart(int i)
        {
            // Accepts a triangle with two or three border edges, or with zero or exactly two of
            // its vertices on the border; one or three border vertices fail. A corner whose
            // opposite is -1 marks the edge facing it as a border edge.
            int boundaryCornerCount = 0;
            if (opposite[3 * i] == -1)
            {
                boundaryCornerCount++;
            }
            if (opposite[3 * i + 1] == -1)
            {
                boundaryCornerCount++;
            }
            if (opposite[3 * i + 2] == -1)
            {
                boundaryCornerCount++;
            }
            if (boundaryCornerCount == 3)
            {
                return true;
            }
            if (boundaryCornerCount == 2)
            {
                return true;
            }
            // At most one border edge remains here. With one border edge, its two end vertices are
            // border vertices, so the test passes only if the third vertex is interior.
            int vertexOnBorder = 0;
            if (this.isOnBorder(triangles[i].V1))
            {
                vertexOnBorder++;
            }
            if (this.isOnBorder(triangles[i].V2))
            {
                vertexOnBorder++;
            }
            if (this.isOnBorder(triangles[i].V3))
            {
                vertexOnBorder++;
            }
            if (vertexOnBorder == 0)
            {
                return true;
            }
            if (vertexOnBorder == 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// method for finding all unconnected triangle components
        /// in the polyshell.
        /// </summary>
        /// <param name="compCount"></param>
        /// <returns></returns>
        private int[] getTriangleComponent(out int compCount)
        {
            // Flood-fills triangles across shared edges and returns each triangle's component id,
            // setting compCount to the number of components. An empty triangle array gives zero
            // components.
            bool[] wasVisited = new bool[triangles.Length];
            int[] component = new int[triangles.Length];
            int nVisited = 0, nComponent = 0;

            while (nVisited < triangles.Length)
            {
                // Scans from index 0 for the lowest unvisited triangle, which seeds the next
                // component.
                int firstTriangle = 0;
                while (wasVisited[firstTriangle])
                {
                    firstTriangle++;
                }
                // The stack holds corners; each popped corner names the neighbouring triangle it
                // belongs to, and -1 entries stand for border edges.
                List<int> stack = new List<int>();
                stack.Add(this.opposite[firstTriangle * 3 + 0]);
                stack.Add(this.opposite[firstTriangle * 3 + 1]);
                stack.Add(this.opposite[firstTriangle * 3 + 2]);
                component[firstTriangle] = nComponent;
                wasVisited[firstTriangle] = true;
                nVisited++;
                while (stack.Count > 0)
                {
                    int co = stack[stack.Count - 1];
                    stack.RemoveAt(stack.Count - 1);
                    if (co == -1)
                    {
                        continue;
                    }
                    int ti = co / 3;
                    if (wasVisited[ti])
                    {
                        continue;
                    }
                    wasVisited[ti] = true;
                    nVisited++;
                    component[ti] = nComponent;
                    // Only the two other edges are pushed, since the edge opposite co leads back
                    // to the triangle it was reached from.
                    stack.Add(this.opposite[n(co)]);
                    stack.Add(this.opposite[p(co)]);
                }
                nComponent++;
            }
            compCount = nComponent;
            return component;
        }
        /// <summary>
        /// Keeps vertex v on the fan already found in fndNbs and gives every other fan around v a
        /// new vertex index, starting at freeIndex, rewriting those triangles. Returns one copy of
        /// v's point per new index, in index order. oldTagged marks incident triangles already
        /// assigned, and newFCount counts them until all are covered.
        /// </summary>
        private Point3D[] resolveComplexVertex(int v, List<int> incidentTriangles, int[] fndNbs, int freeIndex)
        {
            bool[] oldTagged = new bool[incidentTriangles.Count];
            for (int j = 0; j < fndNbs.Length; j++)
            {
                oldTagged[incidentTriangles.IndexOf(fndNbs[j])] = true;
            }
            int newVCount = 0;
            int newFCount = fndNbs.Length;
            while (newFCount < incidentTriangles.Count)
            {
                int firstTriangle = 0, newCorner = -1;
                while (oldTagged[firstTriangle])
                {
                    firstTriangle++;
                }
                Triangle t = triangles[incidentTriangles[firstTriangle]];
                // Picks the corner of v in this triangle using the same position rule as v(): V1
                // at local 1, V2 at 2, V3 at 0.
                if (t.V1 == v)
                {
                    newCorner = 3 * incidentTriangles[firstTriangle] + 1;
                }
                if (t.V2 == v)
                {
                    newCorner = 3 * incidentTriangles[firstTriangle] + 2;
                }
                if (t.V3 == v)
                {
                    newCorner = 3 * incidentTriangles[firstTriangle] + 0;
                }
                // Walks only the fan reachable from this corner, so each pass of the loop handles
                // one separate fan.
                fndNbs = this.VF(v, newCorner);
                for (int j = 0; j < fndNbs.Length; j++)
                {
                    oldTagged[incidentTriangles.IndexOf(fndNbs[j])] = true;
                    Triangle triangle = triangles[fndNbs[j]];
                    if (triangle.V1 == v)
                    {
                        triangles[fndNbs[j]].V1 = freeIndex;
                    }
                    if (triangle.V2 == v)
                    {
                        triangles[fndNbs[j]].V2 = freeIndex;
                    }
                    if (triangle.V3 == v)
                    {
                        triangles[fndNbs[j]].V3 = freeIndex;
                    }
                }
                // Example: v in 6 triangles with a first fan of 4; one pass covers the other 2,
                // newFCount reaches 6, and one new vertex is made at the original freeIndex.
                newFCount += fndNbs.Length;
                newVCount++;
                freeIndex++;
            }
            // Each copy takes v's coordinates, so the geometry stays the same while the fans
            // become separate vertices.
            Point3D[] newPoints = new Point3D[newVCount];
            //same coordinates
            for (int i = 0; i < newVCount; i++)
            {
                newPoints[i] = points[v];
            }
            return newPoints;
        }
        #endregion corner table

    }
}
