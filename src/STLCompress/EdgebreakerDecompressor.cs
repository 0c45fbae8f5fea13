using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace STLCompress
{
    /// <summary>
    /// Implements Edgebreaker operating on triangle soup (no connectivity) - containing array of triangles as triplets of vertex indices
    /// </summary>
    public class EdgebreakerDecompressor
    {
        /// <summary>
        /// The compressor here is rerun on the decoded triangles to replay traversal events for
        /// geometry.
        /// </summary>
        private EdgebreakerTopologyDecompressor topDecompr;
        private EdgebreakerCompressor topCompr;


        public EventHandler firstTriangleEventHandler;
        public EventHandler newVectorEventHandler;
        public EventHandler C_EventHandler;
        public EventHandler L_EventHandler;
        public EventHandler E_EventHandler;
        public EventHandler R_EventHandler;
        public EventHandler S_EventHandler;
        public EventHandler progressEventHandler;

        private Stream inputStream;
        public Stream InputStream
        {
            get { return inputStream; }
            set { inputStream = value; }
        }

        public EdgebreakerDecompressor()
        {
            topDecompr = new EdgebreakerTopologyDecompressor();
            topCompr = new EdgebreakerCompressor();
        }

        /// <summary>
        /// run edgebreaker decompression ans topology reconstruction
        /// </summary>
        /// <param name="runGeometryDecompression">->true will emit geometry events when reconstructing from CLERS stream</param>
        /// <returns>array of triangles describing decompressed and reconstructed mesh topology</returns>
        public Triangle[] Run(bool runGeometryDecompression)
        {
            topDecompr.InputStream = inputStream;
            if (runGeometryDecompression)
            {
                // Handlers are forwarded only when geometry is wanted; otherwise the replay still
                // runs silently in the other overload only.
                topCompr.progressEventHandler = this.progressEventHandler;
                topCompr.newVectorEventHandler = this.newVectorEventHandler;
                topCompr.C_EventHandler = this.C_EventHandler;
                topCompr.L_EventHandler = this.L_EventHandler;
                topCompr.E_EventHandler = this.E_EventHandler;
                topCompr.R_EventHandler = this.R_EventHandler;
                topCompr.S_EventHandler = this.S_EventHandler;
                topCompr.firstTriangleEventHandler = this.firstTriangleEventHandler;
            }


            if (inputStream == null || inputStream.CanRead == false)
            {
                throw new Exception("Can't read data! Input stream missing!");
            }
            
            topDecompr.Run();

            int[] V;
            V = topDecompr.getV();

            List<Triangle> tris = new List<Triangle>();
            int[] invisTri = topDecompr.getInvisibleTriangles();
            // Triangles added by the topology decoder to close holes are flagged so they are left
            // out of the output.
            bool[] isInvisible = new bool[V.Length / 3];
            foreach (int i in invisTri)
                isInvisible[i] = true;

            int vert = 0;
            for (int i = 0; i < V.Length/3; i++)
            {
                if (isInvisible[i]) continue;
                Triangle tri = new Triangle(V[3 * i], V[3 * i + 1], V[3 * i + 2]);
                tris.Add(tri);
                if (V[3 * i] > vert)
                    vert = V[3 * i];
                if (V[3 * i + 1] > vert)
                    vert = V[3 * i + 1];
                if (V[3 * i + 2] > vert)
                    vert = V[3 * i + 2];
            }


            // Highest index seen plus one, which sizes the vertex mark array for the replay.
            int vertNumber = vert + 1;//vertices are indexed from 0


            // Renumbers vertices densely in order of first appearance, so removed invisible
            // triangles leave no gaps in indices.
            Dictionary<int,int> indexPairs=new Dictionary<int,int>();
            //index all
            int tempIndex = 0;
            foreach (Triangle tri in tris)
            {
                if (!indexPairs.ContainsKey(tri.V1))
                {
                    indexPairs.Add(tri.V1, tempIndex);
                    tempIndex++;
                }

                if (!indexPairs.ContainsKey(tri.V2))
                {
                    indexPairs.Add(tri.V2, tempIndex);
                    tempIndex++;
                }

                if (!indexPairs.ContainsKey(tri.V3))
                {
                    indexPairs.Add(tri.V3, tempIndex);
                    tempIndex++;
                }
            }


            Triangle[] output = new Triangle[tris.Count];



            int t=0;
            //build output triangles array
            foreach (Triangle tri in tris)
            {
                output[t]=new Triangle(indexPairs[tri.V1],indexPairs[tri.V2],indexPairs[tri.V3]);
                t++;

            }

            // The replay sees the renumbered triangles, so event vertex indices refer to the
            // renumbered order.
            if (runGeometryDecompression==true)
                topCompr.Run(output, vertNumber);//in this case - the output is equal to original stl file triangles

            //return tiangles with V1,V2,V3 indexes pointing to VertStream
            return output;
        }



        /// <summary>
        /// run edgebreaker decompression ans topology reconstruction
        /// </summary>
        /// <param name="clers">->vector of CLERS symbols describing the compressed mesh topology changes</param>
        /// <param name="numOfComponents">->number of componenets which the mesh surface is symbolically split to</param>
        /// <param name="holes">->vector of holes describing the compressed mesh holes</param>
        /// <param name="holeStarts">->vector of indices of holes start positions</param>
        /// <param name="handles">->vector of handles - triangles that are common to more than one numOfComponents</param>
        /// <returns>array of triangles describing decompressed and reconstructed mesh topology</returns>
        public Triangle[] Run(char[] clers, int numOfComponents, int[] holes, int[] holeStarts, int[] handles)
        {
            // The topology comes from the arguments, not from a stream.
            topDecompr.InputStream = null;
            topCompr.progressEventHandler = this.progressEventHandler;
            topCompr.newVectorEventHandler = this.newVectorEventHandler;
            topCompr.C_EventHandler = this.C_EventHandler;
            topCompr.L_EventHandler = this.L_EventHandler;
            topCompr.E_EventHandler = this.E_EventHandler;
            topCompr.R_EventHandler = this.R_EventHandler;
            topCompr.S_EventHandler = this.S_EventHandler;
            topCompr.firstTriangleEventHandler = this.firstTriangleEventHandler;

            topDecompr.Run(Array.ConvertAll(clers, s => (int)s), numOfComponents, holes, holeStarts, handles);

            int[] V;
            V = topDecompr.getV();

            LinkedList<Triangle> tris = new LinkedList<Triangle>();
            List<int> invisTri = new List<int>(topDecompr.getInvisibleTriangles());

            int vert = 0;
            for (int i = 0; i < V.Length / 3; i++)
            {
                // List.Contains makes this loop cost grow with triangles times invisible
                // triangles.
                if (invisTri.Contains(i)) continue;
                Triangle tri = new Triangle(V[3 * i], V[3 * i + 1], V[3 * i + 2]);
                tris.AddLast(tri);
                if (V[3 * i] > vert)
                    vert = V[3 * i];
                if (V[3 * i + 1] > vert)
                    vert = V[3 * i + 1];
                if (V[3 * i + 2] > vert)
                    vert = V[3 * i + 2];
            }


            int vertNumber = vert + 1;//vertices are indexed from 0

            List<int> index = new List<int>();
            foreach (Triangle tri in tris)
            {
                // Same first-appearance renumbering as the other overload, with linear searches in
                // place of a dictionary.
                if (!index.Contains(tri.V1))
                    index.Add(tri.V1);

                if (!index.Contains(tri.V2))
                    index.Add(tri.V2);

                if (!index.Contains(tri.V3))
                    index.Add(tri.V3);

            }

            List<Triangle> tempTris = new List<Triangle>();
            foreach (Triangle t in tris)
            {
                Triangle newTri = new Triangle();
                // Each value occurs once in index, so LastIndexOf gives its only position.
                newTri.V1 = index.LastIndexOf(t.V1);
                newTri.V2 = index.LastIndexOf(t.V2);
                newTri.V3 = index.LastIndexOf(t.V3);

                tempTris.Add(newTri);
            }


            Triangle[] outputTris = new Triangle[tris.Count];

            for (int i = 0; i < tris.Count; i++)
                outputTris[i] = tempTris[i];


            // The vertex count comes from the highest index before renumbering, so it can exceed
            // the renumbered count.
            topCompr.Run(outputTris,vertNumber);

            return outputTris;





        }

        /// <summary>
        /// Get a trianges indexes representing invisible triangles that were marked when reconstructing topology
        /// </summary>
        /// <returns>array of invisible triangles indices</returns>
        public int[] getInvisibleTriangles()
        {
            return topDecompr == null ? null : topDecompr.getInvisibleTriangles();
        }

        public int[] getV()
        {
            return topCompr.getV();
        }

    }
}
