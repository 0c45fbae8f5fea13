using System;
using System.Collections.Generic;
using System.Linq;


namespace STLCompress
{
    /// <summary>
    /// Corner Table class. Implemented as an array.
    /// </summary>
    public class CornerTable : IEnumerable<CornerTable.Corner>
    {
        #region Corner class

        /// <summary>
        /// Corner class, represents a connection between a vertex of a triangle and its opposition across the triangle edge.
        /// </summary>
        public class Corner  // a corner
        {
            CornerTable _parent;
            int _index;
            int _vertex;
            internal int _opposite;

            /// <summary>
            /// Triangle index
            /// </summary>
            public int t { get { return _index / 3; } } // triangle index
            /// <summary>
            /// Vertex index
            /// </summary>
            public int v { get { return _vertex; } } // vertex index
            /// <summary>
            /// Corner index
            /// </summary>
            public int i { get { return _index; } } // corner index

            /// <summary>
            /// Opposite corner
            /// </summary>
            public Corner o { get { return (_opposite >= 0) ? _parent._C[_opposite] : null; } }// opposite 
            /// <summary>
            /// Corner to the right of this point
            /// </summary>
            public Corner n { get { return _parent._C[3 * t + (_index + 1) % 3]; } }// next corner
            /// <summary>
            /// Corner to the left of this point
            /// </summary>
            public Corner p { get { return _parent._C[3 * t + (_index + 2) % 3]; } }// corner to the left
            /// <summary>
            /// Corner neigbouring to the left of this corner
            /// </summary>
            public Corner l { get { return n.o; } }// corner to the left
            /// <summary>
            /// Corner neighbouring to the right of this corner
            /// </summary>
            public Corner r { get { return p.o; } }// corner to the right
            /// <summary>
            /// Corner on the same side as this corner
            /// </summary>
            public Corner s { get { var tmp = l; return (tmp != null) ? tmp.n : null; } }// corner on the same side

            internal Corner(CornerTable parent, int index, int vertex)
            {
                _parent = parent;
                _index = index;
                _vertex = vertex;
                // -1 marks a corner without an opposite until the constructor pairs it.
                _opposite = -1;
            }

            public override string ToString()
            {
                return "Corner #" + _index + " [triangle " + _index / 3 + ", vertex " + _vertex + "]";
            }
        }
        #endregion

        #region CornerEdge struct
        /// <summary>
        /// Structure for corner edge, i.e. triangle edge
        /// </summary>
        struct CornerEdge
        {
            internal int v1;
            internal int v2;
            private int hash;

            internal CornerEdge(int v1, int v2)
            {
                if (v1 < v2)
                {
                    this.v1 = v1;
                    this.v2 = v2;
                }
                else
                {
                    this.v1 = v2;
                    this.v2 = v1;
                }
                // Only distinct for v2 below 65536; larger indices may collide. Equals still
                // compares both vertices, so collisions only slow lookups. Example: edge (3, 7)
                // hashes to 3 + 65536*7 = 458755.
                hash = this.v1 + 65536 * this.v2;
            }

            public override bool Equals(object obj)
            {
                // Unboxes without a type check, so comparing with anything that is not a
                // CornerEdge throws.
                CornerEdge edge = (CornerEdge)obj;
                return v1 == edge.v1 && v2 == edge.v2;
            }

            public override int GetHashCode()
            {
                return hash;
            }

            /// <summary>
            /// Implicit conversion to Line
            /// </summary>
            /// <param name="e">Corner edge to be converted from</param>
            /// <returns>Line</returns>
            public static implicit operator Line(CornerEdge e)
            {
                // Endpoints are already sorted, so the Line is built as v1 < v2.
                return new Line(e.v1, e.v2, true);
            }
        }
        #endregion

        protected Corner[] _C; 
        /// <summary>
        /// Holds one corner per vertex, namely the last one seen while building. A vertex used by
        /// no triangle keeps null here, and the fan walks below would then throw.
        /// </summary>
        protected Corner[] _incidentCorner;
        /// <summary>
        /// After construction this holds only unmatched edges, which are the border edges.
        /// </summary>
        Dictionary<CornerEdge, int> _edges;

        /// <summary>
        /// Operator overload for the index operator (CornerTable[index])
        /// </summary>
        /// <param name="index">index in to the array of corners</param>
        /// <returns></returns>
        public Corner this[int index]
        {
            get
            {
                return _C[index];
            }
        }

        /// <summary>
        /// Number of Corners in the corner table
        /// </summary>
        public int Count
        {
            get
            {
                return _C.Length;
            }
        }

        /// <summary>
        /// List of border edges, i.e. edges without an opposite corner
        /// </summary>
        public List<Line> Edges
        {
            get
            {
                List<Line> l = new List<Line>();
                foreach (var edge in _edges.Keys)
                {
                    l.Add(edge);
                }
                return l;
            }
        }

        /// <summary>
        /// Constructor for the corner table. Calls the other constructor with the array of triangles and the number of points in the mesh.
        /// </summary>
        /// <param name="mesh">Triangle mesh to convert in to a corner table</param>
        public CornerTable(TriangleMesh mesh)
            : this(mesh.Triangles, mesh.Points.Length)
        { }

        /// <summary>
        /// Constructor, which takes in an array of triangles and the number of points in the mesh.
        /// </summary>
        /// <param name="triangles">Array of Triangles</param>
        /// <param name="vertexCount">Number of points in the mesh</param>
        public CornerTable(Triangle[] triangles, int vertexCount)
        {
            // Only an initial capacity hint; the dictionary grows as needed.
            _edges = new Dictionary<CornerEdge, int>((int)Math.Sqrt(3 * vertexCount));
            _C = new Corner[3 * triangles.Length];
            _incidentCorner = new Corner[vertexCount];

            int p = 0, k = 0;
            for (int i = 0; i < triangles.Length; i++)
            {
                var t = triangles[i];
                // 0
                _C[p] = new Corner(this, p, t.V1);
                // Overwritten by later triangles, so the fan walks start from an arbitrary corner
                // of the vertex.
                _incidentCorner[t.V1] = _C[p];
                var e = new CornerEdge(t.V2, t.V3); // edge opposite this corner
                // The first triangle to reach an edge stores its corner. The second pairs both
                // corners as opposites and removes the edge. A third triangle on the same edge is
                // stored again as if it were a new border edge.
                if (_edges.ContainsKey(e))
                {
                    k = _edges[e];
                    _C[k]._opposite = p;
                    _C[p]._opposite = k;
                    _edges.Remove(e);
                }
                else
                {
                    _edges.Add(e, p);
                }
                p++;
                // 1
                _C[p] = new Corner(this, p, t.V2);
                _incidentCorner[t.V2] = _C[p];
                e = new CornerEdge(t.V1, t.V3); // edge opposite this corner
                if (_edges.ContainsKey(e))
                {
                    k = _edges[e];
                    _C[k]._opposite = p;
                    _C[p]._opposite = k;
                    _edges.Remove(e);
                }
                else
                {
                    _edges.Add(e, p);
                }
                p++;
                // 2
                _C[p] = new Corner(this, p, t.V3);
                _incidentCorner[t.V3] = _C[p];
                e = new CornerEdge(t.V1, t.V2); // edge opposite this corner
                if (_edges.ContainsKey(e))
                {
                    k = _edges[e];
                    _C[k]._opposite = p;
                    _C[p]._opposite = k;
                    _edges.Remove(e);
                }
                else
                {
                    _edges.Add(e, p);
                }
                p++;
            }
        }

        /// <summary>
        /// GetEnumerator Method
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator<Corner> GetEnumerator()
        {
            foreach (var c in _C)
            {
                yield return c;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

		/// <summary>
		/// Returns opposite vertex Index
		/// </summary>
		/// <param name="v"></param>
		/// <param name="t"></param>
		/// <returns></returns>
		public int GetOppositeVertex(int v, int t)
		{
			// Scans the three corners of triangle t for the one at vertex v.
			int ci = 3 * t;
			if (this[ci].v != v)
				ci++;
			if (this[ci].v != v)
				ci++;
			if (this[ci].v != v)
				throw new Exception("vertex not found in triangle");
			// Throws if that corner has no opposite, that is, if the edge facing v is on the
			// border.
			return this[ci].o.v;

		}
		/// <summary>
		/// Returns opposite vertex Index
		/// </summary>
		/// <param name="v"></param>
		/// <param name="v2"></param>
		/// <param name="v3"></param>
		/// <returns></returns>
		public int GetOppositeVertex(int v, int v2, int v3)
		{
			var start = _incidentCorner[v];
			var c = start;
			// Turns around v in one direction. It stops when it is back at the start (closed fan)
			// or reaches a border (null).
			do
			{
				// Matches the triangle whose other two vertices are v2 and v3 in either order.
				if (c.p.v == v2 && c.n.v == v3)
					return c.o != null ? c.o.v : -1;
				if (c.p.v == v3 && c.n.v == v2)
					return c.o != null ? c.o.v : -1;
				c = (c.p.o != null) ? c.p.o.p : null;
			} while (c != start && c != null);
			if (c == null)
			{
				// When the fan is open, the first sweep hit a border, so the remaining triangles
				// are walked from the start in the other direction.
				for (c = (start.n.o != null) ? start.n.o.n : null; c != null; c = (c.n.o != null) ? c.n.o.n : null)
				{
					if (c.p.v == v2 && c.n.v == v3)
						return c.o != null ? c.o.v : -1;
					if (c.p.v == v3 && c.n.v == v2)
						return c.o != null ? c.o.v : -1;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns list of vertices that are adjacent to the point specified by v
		/// </summary>
		/// <param name="v">Index of the vertex.</param>
		/// <returns>List contain n Indexes, each Index pointing to an adjacent vertex</returns>
		public List<int> VertexNeighbours(int v)
		{
			var list = new List<int>();
			var start = _incidentCorner[v];
			var c = start;
			do
			{
				// Each triangle adds the vertex after v. On a closed fan this lists every
				// neighbour once.
				list.Add(c.n.v);
				c = (c.p.o != null) ? c.p.o.p : null;
			} while (c != start && c != null);
			if (c == null)
			{
				// With an open fan, the previous vertex of every triangle in the other direction
				// is added too. This starts at start itself, so entries can repeat those from the
				// first pass.
				for (c = start; c != null; c = (c.n.o != null) ? c.n.o.n : null)
				{
					list.Add(c.p.v);
				}
			}
			return list;
		}

		/// <summary>
		/// Returns a list of triangle indexes of triangles that contains a the point at index v 
		/// </summary>
		/// <param name="v">Index of the vertex.</param>
		/// <returns>List containing n-Indexes each point to a triangle that contains v</returns>
		public List<int> IncidentTriangles(int v)
		{
			var list = new List<int>();
			var start = _incidentCorner[v];
			var c = start;
			do
			{
				list.Add(c.t);
				c = (c.p.o != null) ? c.p.o.p : null;
			} while (c != start && c != null);
			if (c == null)
			{
				// This starts past start, so the triangle already added is not listed twice.
				for (c = (start.n.o != null) ? start.n.o.n : null; c != null; c = (c.n.o != null) ? c.n.o.n : null)
				{
					list.Add(c.t);
				}
			}
			return list;
		}

		/// <summary>
		/// Walks around the triangle fan of the vertex v and checks whether the fan is open,
		/// i.e. whether the vertex lies on the border of the mesh.
		/// </summary>
		/// <param name="v">Index of the vertex</param>
		/// <returns>true if the vertex lies on the border, false if its fan is closed</returns>
		public bool isBorderVertex(int v)
		{
			var start = _incidentCorner[v];
			// Starts one step past start, so the loop ends either back at start (closed) or at
			// null (border).
			var c = (start.p.o != null) ? start.p.o.p : null;
			while (c != start && c != null)
			{
				c = (c.p.o != null) ? c.p.o.p : null;
			}
			return c == null;
		}

		/// <summary>
		/// Retuns the index to the corner at the current vertex v in the triangle (v1, v2, v3)
		/// </summary>
		/// <param name="v">index of the current corner</param>
		/// <param name="v2">index of a point in the triangle</param>
		/// <param name="v3">index of the second point in the triangle</param>
		/// <returns>Index of the corner at point v</returns>
		public int GetCornerIndex(int v, int v2, int v3)
		{
			var start = _incidentCorner[v];
			var c = start;
			do
			{
				if (c.p.v == v2 && c.n.v == v3)
					return c.i;
				if (c.p.v == v3 && c.n.v == v2)
					return c.i;
				c = (c.p.o != null) ? c.p.o.p : null;
			} while (c != start && c != null);
			if (c == null)
			{
				for (c = (start.n.o != null) ? start.n.o.n : null; c != null; c = (c.n.o != null) ? c.n.o.n : null)
				{
					if (c.p.v == v2 && c.n.v == v3)
						return c.i;
					if (c.p.v == v3 && c.n.v == v2)
						return c.i;
				}
			}
			// -1 when no triangle around v has v2 and v3 as its other vertices.
			return -1;
		}
    }
}
