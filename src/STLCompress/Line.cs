using System;

namespace STLCompress
{
    /// <summary>
    /// Line represents a 2D finite line in space
    /// </summary>
    public struct Line
    {
        #region Public Fields
        /// <summary>
        /// First vertex
        /// </summary>
        public int V1;

        /// <summary>
        /// Second vertex
        /// </summary>
        public int V2;
        #endregion Public Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Line"/> struct.
        /// </summary>
        /// <param name="v1">Initial V1 value</param>
        /// <param name="v2">Initial V2 value</param>
        public Line(int v1, int v2)
        {
            // Keeps the vertices in the order given, with no normalisation.
            V1 = v1;
            V2 = v2;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Line"/> struct.
        /// </summary>
        /// <param name="v1">Initial V1 value</param>
        /// <param name="v2">Initial V2 value</param>
        /// <param name="oriented">if true indicates that the line is oriented</param>
        public Line(int v1, int v2, bool oriented)
        {
            // An oriented line keeps the given direction. An unoriented one stores the smaller
            // index first, so (5, 2) and (2, 5) become the same Line and compare equal.
            if (oriented)
            {
                V1 = v1;
                V2 = v2;
            }
            else
            {
                if (v1 < v2)
                {
                    V1 = v1;
                    V2 = v2;
                }
                else
                {
                    V1 = v2;
                    V2 = v1;
                }
            }
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Gets the Points that represent this line as a single vector.
        /// </summary>
        /// <remarks>
        /// This just creates an array and add the two points for later access. This isn't a true part
        /// of the structure.
        /// </remarks>
        /// <value>The points.</value>
        public int[] Points
        {
            get
            {
                // A new array is built on every read, so writing into it never changes the line.
                int[] ret = new int[2];
                ret[0] = V1;
                ret[1] = V2;

                return ret;
            }
        }
        #endregion Properties

        #region Indexers
        /// <summary>
        /// Gets or sets the <see cref="System.Int32"/> with the specified index.
        /// </summary>
        /// <exception cref="MveException">Thrown when index out of range</exception>
        public int this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return V1;
                    case 1: return V2;
                    // Only 0 and 1 are valid indices. Any other index throws.
                    default: throw new MveException(this, "Index out of range. Line have only two vertices.");
                }
            }

            set
            {
                switch (index)
                {
                    // Assigning through the indexer does not reorder the vertices. This can leave
                    // an unoriented line with its larger index first.
                    case 0: V1 = value; break;
                    case 1: V2 = value; break;
                    default: throw new MveException(this, "Index out of range. Line have only two vertices.");
                }
            }
        }
        #endregion Indexers

        #region Overriden Methods
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.</returns>
        public override string ToString()
        {
            return String.Format("Line: [{0}, {1}]", V1, V2);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="System.Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with the current <see cref="System.Object"/>.</param>
        /// <returns>true if the specified <see cref="System.Object"/> is equal to the current <see cref="System.Object"/>; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj is Line)
            {
                Line _l = (Line)obj;

                // The comparison depends on order, so oriented (5, 2) and (2, 5) are unequal.
                if (_l.V1 == V1 && _l.V2 == V2) return true;
            }

            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table. 
        /// </summary>
        /// <returns>A hash code for the current <see cref="System.Object"/>.</returns>
        /// <remarks>Is not necessary to use the same hash code for oriented and non oriented instances</remarks>
        public override int GetHashCode()
        {
            // Equal lines always hash alike. The product ignores order, so (2, 5) and (5, 2) both
            // give 2 * 1000 * 5 = 10000. Any line with vertex 0 hashes to 0.
            return (V1) * 1000 * (V2);
        }
        #endregion Overriden Methods
    }
}
