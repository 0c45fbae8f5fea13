using System;

namespace STLCompress
{
    /// <summary>
    /// Point3D represents a point or a vector in 3D space
    /// </summary>
    public struct Point3D
    {
        #region Public Fields
        /// <summary>
        /// X coordinate
        /// </summary>
        public double X;

        /// <summary>
        /// Y coordinate
        /// </summary>
        public double Y;

        /// <summary>
        /// Z coordinate
        /// </summary>
        public double Z;
        #endregion Public Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Point3D"/> struct.
        /// </summary>
        /// <param name="x">Initial X value</param>
        /// <param name="y">Initial Y value</param>
        /// <param name="z">Initial Z value</param>
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// Euclidean length of the vector.
        /// </summary>
        /// <returns>The length</returns>
        public double Abs()
        {
            return Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        /// <summary>
        /// Dot product with another vector.
        /// </summary>
        /// <param name="p">The other vector</param>
        /// <returns>The dot product</returns>
        public double DotProduct(Point3D p)
        {
            return X * p.X + Y * p.Y + Z * p.Z;
        }

        /// <summary>
        /// Cross product with another vector (this x p).
        /// </summary>
        /// <param name="p">The other vector</param>
        /// <returns>The cross product</returns>
        public Point3D CrossProduct(Point3D p)
        {
            return new Point3D(Y * p.Z - Z * p.Y, Z * p.X - X * p.Z, X * p.Y - Y * p.X);
        }
        #endregion Public Methods

        #region Operators
        /// <summary>
        /// Difference of two vectors.
        /// </summary>
        public static Point3D operator -(Point3D a, Point3D b)
        {
            return new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        /// <summary>
        /// Sum of two vectors.
        /// </summary>
        public static Point3D operator +(Point3D a, Point3D b)
        {
            return new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        /// <summary>
        /// Vector scaled by a number.
        /// </summary>
        public static Point3D operator *(double k, Point3D a)
        {
            return new Point3D(k * a.X, k * a.Y, k * a.Z);
        }

        /// <summary>
        /// Vector scaled by a number.
        /// </summary>
        public static Point3D operator *(Point3D a, double k)
        {
            return k * a;
        }
        #endregion Operators

        #region Overriden Methods
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </summary>
        public override string ToString()
        {
            return String.Format("Point3D: [{0}, {1}, {2}]", X, Y, Z);
        }

        /// <summary>
        /// Two points are equal when all their coordinates are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Point3D)
            {
                Point3D p = (Point3D)obj;

                if (p.X == X && p.Y == Y && p.Z == Z) return true;
            }

            return false;
        }

        /// <summary>
        /// Serves as a hash function; equal points give equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        }
        #endregion Overriden Methods
    }
}
