namespace STLCompress
{
    /// <summary>
    /// Structure containing three members representing indices of triangle vertices; V1 -> V2 -> V3 is the winding.
    /// </summary>
    public struct Triangle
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
        /// Initializes new instance of the Triangle structure using known indices.
        /// </summary>
        /// <param name="V1"> First vertex index (0..). </param>
        /// <param name="V2"> Second vertex index (0..). </param>
        /// <param name="V3"> Third vertex index (0..). </param>
        public Triangle(int V1, int V2, int V3)
        {
            this.V1 = V1;
            this.V2 = V2;
            this.V3 = V3;
        }
    }
}
