using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace STLCompress
{
    /// <summary>
    /// Implements Edgebreaker operating on indexed mesh - containing array of triangle database indices and array of triangle vertex indices
    /// </summary>
    public class EdgebreakerCompressor
    {
        public EventHandler firstTriangleEventHandler;
        public EventHandler newVectorEventHandler;
        public EventHandler C_EventHandler;
        public EventHandler L_EventHandler;
        public EventHandler E_EventHandler;
        public EventHandler R_EventHandler;
        public EventHandler S_EventHandler;

        private Triangle[] triangles;
        private int verticesCount;


        private int numOfComponents;
        private int[] V;
        private int[] O;
        private int[] M;
        private int[] U;
        private LinkedList<int> visitedTriangles;
        private int[] CLERS;
        private int lastTriangle;


        private int sCounter;

        private LinkedList<Integer> handles;
        private LinkedList<Integer> holes;
        private LinkedList<Integer> holeStartingComponents;

        public EventHandler progressEventHandler;
        private int progressStep;


        private Stream outputStream;

        public Stream OutputStream
        {
            get { return outputStream; }
            set { outputStream = value; }
        }

        private int invisibleTriangles;

        private bool debug=false;

        public bool Debug
        {
            get { return debug; }
            set { debug = value; }
        }

        public EdgebreakerCompressor()
        {

        }


        /// <summary>
        /// run edgebreaker compression
        /// </summary>
        /// <param name="inputTris">input mesh triangles array</param>
        /// <param name="vertices">number of unique vertices of input mesh</param>
        public void Run(Triangle[] inputTris,int vertices)
        {
            // Corner of the component to start from; the first component starts at corner 0, later
            // ones at the first corner of the first triangle with U still 0.
            int c = 0;
            triangles = inputTris;
            verticesCount = vertices;

            //initialize data structures
            numOfComponents = 0;
            // init must run before the progress step is derived, since CLERS is sized there from
            // the triangle count.
            init();

            //reset progress step
            progressStep = (this.CLERS.Length) / 7 + 1;

            //peform compression untill all the components are completed
            while (true)
            {
                startCompression(c);
                numOfComponents++;
                // Stops once the symbols written cover the triangle count less one start triangle
                // per component; the first triangle of each component gets no symbol.
                if (lastTriangle >= U.Length - numOfComponents) break;

                // Picks the first triangle still unvisited as the next component's start; c is its
                // first corner.
                for (int i = 0; i < U.Length; i++)
                {
                    if (U[i] == 0)
                    {
                        c = i * 3;
                        break;
                    }
                }
            }//end of component, search for new one

            //write simple topology output to output stream
            if (outputStream != null && outputStream.CanWrite)
            {
                // Both writers share the one stream, so the header below always comes before the
                // arithmetic-coded symbols.
                BinaryWriter binOutStream = new BinaryWriter(outputStream);
                ArithCoder coder = new ArithCoder(outputStream);

                //compressed data format:
                binOutStream.Write(numOfComponents);
                binOutStream.Write(handles.Count);
                foreach (Integer i in this.handles)
                {
                    binOutStream.Write(i.Value);
                }
                binOutStream.Write(holes.Count);
                foreach (Integer i in this.holes)
                {
                    binOutStream.Write(i.Value);
                }
                binOutStream.Write(holeStartingComponents.Count);
                foreach (Integer i in this.holeStartingComponents)
                {
                    binOutStream.Write(i.Value);
                }

                //copy data stream to arithmetic encoder
                coder.EncodeUnsigned(this.CLERS, lastTriangle);

            }

        }

        /// <summary>
        /// initialize data structures
        /// </summary>
        private void init()
        {
            // Corner table: corner 3*t+k holds vertex k of triangle t, so tri(c) = c/3 and
            // next/prev rotate within the triple.
            V = new int[3 * triangles.Length];
            // O[c] is the corner opposite c across the edge facing c, or -1 when that edge lies on
            // a boundary.
            O = new int[3 * triangles.Length];
            // M per vertex: 0 unvisited, -1 on a hole boundary not yet reached, -2 marked by
            // markHole, positive = first corner that reached it plus one.
            M = new int[verticesCount];
            // U per triangle: 0 unvisited, 1 visited, larger values store an S position so later
            // triangles can record a handle.
            U = new int[triangles.Length];
            visitedTriangles = new LinkedList<int>();

            int i;
            for (i = 0; i < O.Length; O[i++] = -1) ;
            for (i = 0; i < M.Length; M[i++] = 0) ;
            for (i = 0; i < U.Length; U[i++] = 0) ;
            // A closed single-component traversal emits one symbol per triangle except the start
            // one, hence length minus one.
            CLERS = new int[triangles.Length - 1];

            int tri=0;
            // Key is a directed edge; each triangle stores its edges in its own winding, so a
            // neighbour with matching orientation holds the reversed edge.
            Dictionary<Line, int> tempHalfLinks = new Dictionary<Line, int>(verticesCount*4);
            foreach (Triangle inputTri in triangles)
            {

                V[3 * tri    ] = inputTri.V1;
                V[3 * tri + 1] = inputTri.V2;
                V[3 * tri + 2]= inputTri.V3;

                // Each edge is stored with the corner opposite it: edge V2->V3 faces corner 0,
                // V3->V1 faces corner 1, V1->V2 faces corner 2.
                Line l1 = new Line(inputTri.V1, inputTri.V2,true);
                Line l2 = new Line(inputTri.V3, inputTri.V1,true);
                Line l3 = new Line(inputTri.V2, inputTri.V3,true);

                //check if triangle halflinks are allready in database
                if (debug)
                    if (tempHalfLinks.ContainsKey(l3) || tempHalfLinks.ContainsKey(l2) || tempHalfLinks.ContainsKey(l1))
                    {
                        Console.WriteLine("Problem with mesh, possibly non-manifold or inconsistent orientation");
                        // In debug mode a triangle reusing a directed edge is skipped and tri is
                        // not advanced, so the next triangle overwrites its slot in V.
                        continue;
                    }

                // Dictionary.Add throws on a duplicate directed edge, so outside debug a
                // non-manifold or inconsistently oriented mesh stops here.
                tempHalfLinks.Add(l3, 3 * tri);
                tempHalfLinks.Add(l2, 3 * tri + 1);
                tempHalfLinks.Add(l1, 3 * tri + 2);

                tri++;
            }           

            //search for links (find opposite corners)
            for (int t = 0; t < tri; t++)
            {
                // Reversed edges: the triangle across edge V1->V2 stores it as V2->V1, so looking
                // up the reversed edge finds the opposite corner.
                Line l1 = new Line(V[3 * t + 1], V[3 * t], true);
                Line l2 = new Line(V[3 * t], V[3 * t + 2], true);
                Line l3 = new Line(V[3 * t + 2], V[3 * t + 1], true);

                int temp = 0;
                if (tempHalfLinks.TryGetValue(l3, out temp))
                    O[3 * t] = temp;

                if (tempHalfLinks.TryGetValue(l2, out temp))
                    O[3 * t + 1] = temp;

                if (tempHalfLinks.TryGetValue(l1, out temp))
                    O[3 * t + 2] = temp;

            }

            // An edge without a neighbour lies on a boundary; both its end vertices are flagged -1
            // so the traversal treats them as hole vertices.
            for (int i2 = 0; i2 < O.Length; i2++)
                if (O[i2] == -1)
                {//hole bounding
                    M[V[next(i2)]] = -1;
                    M[V[prev(i2)]] = -1;
                }

            lastTriangle = 0;
            invisibleTriangles = 0;
            sCounter = 0;

            handles = new LinkedList<Integer>();
            holes = new LinkedList<Integer>();
            holeStartingComponents = new LinkedList<Integer>();

        }



        /// <summary>
        /// start a new component compression
        /// </summary>
        /// <param name="c"></param>
        private void startCompression(int c)
        {
            int c2 = c;
            // Walks the three corners of the start triangle looking for one with a neighbour
            // across its edge.
            while (O[c2] == -1)//search start of the component - non-boundary corner
            {
                c2 = next(c2);
                if (c2 == c)
                {//there are no non-boundary triangles - single triangle mesh, no compression
                    holeStartingComponents.AddLast(numOfComponents);
                    initFirstTriangle(c2);
                    // Storing corner+1 keeps the value positive even for corner 0, as 0 means
                    // unvisited.
                    M[V[c2]] = c2 + 1;
                    M[V[next(c2)]] = next(c2) + 1;
                    M[V[prev(c2)]] = prev(c2) + 1;


                    this.holes.AddLast(-9);
                    this.holes.AddLast(3);

                    return;
                }

            }//found start corner

            //mark first triangle
            //determine it's boundaries count - visited corners or corners on the boundary are boundaries
            int b0 = 0;
            int b1 = 0;
            int b2 = 0;

            if (M[V[c2]] < 0 || O[next(c2)] == -1 || O[prev(c2)] == -1) b0++;
            if (M[V[next(c2)]] < 0 || O[c2] == -1 || O[prev(c2)] == -1) b1++;
            if (M[V[prev(c2)]] < 0 || O[next(c2)] == -1 || O[c2] == -1) b2++;

            int holePerimeter;

#region Handle differend cases
            // The number of boundary corners picks how the start triangle meets the holes; each
            // case pushes a hole code then its perimeter to holes.
            switch (b0 + b1 + b2)
            {
                case 1: //start corner = outer corner (boundary bordering the triangle)
                    // Rotates until the corner whose vertex lies on the hole, so markHole starts
                    // its walk from the boundary.
                    while (M[V[c2]] != -1)
                    {//visited corner - choose next
                        c2 = next(c2);

                    }//start corner is outer corner

                    holeStartingComponents.AddLast(numOfComponents);

                    initFirstTriangle(c2);

                    //mark first triangle
                    M[V[c2]] = c2 + 1;
                    M[V[next(c2)]] = next(c2) + 1;
                    M[V[prev(c2)]] = prev(c2) + 1;

                    // markHole appends sCounter and the perimeter; the pair is popped and replaced
                    // with the case code and the same perimeter.
                    markHole(c2);
                    holePerimeter = this.holes.Last.Value;
                    this.holes.RemoveLast();//save hole perimeter info
                    this.holes.RemoveLast();

                    this.holes.AddLast(-1);
                    this.holes.AddLast(holePerimeter);

                    break;//start compression

                case 2: //start corner = inner corner (hole bordering the triangle)
                    //find next opposite of next right corner
                    if (b0 == 0) c2 = prev(c2);
                    if (b2 == 0) c2 = next(c2);

                    initFirstTriangle(c2);//notifies poissible new start

                    markHole(c2);//determine hole size and mark the border
                    holePerimeter = this.holes.Last.Value;
                    this.holes.RemoveLast();//save hole perimeter info
                    this.holes.RemoveLast();

                    // The edge next to c2 has a neighbour, so its side must be compressed before
                    // the main traversal through O[c2].
                    if (O[next(c2)] != -1)//compress for the next opposite to the start corner
                    {//all corners are visited - or on the boundary


                        // The right vertex was already reached by the first hole walk, so both
                        // sides touch a second hole which is walked from prev(c2) and recorded as
                        // a second -7 entry.
                        if (M[V[prev(c2)]] == -1)
                        {//left and right corners are allready on the boundary - marked by hole marking
                            this.holes.AddLast(-7);
                            this.holes.AddLast(holePerimeter);
                            markHole(prev(c2));//move S to other side of the hole
                            holePerimeter = this.holes.Last.Value;
                            this.holes.RemoveLast();//save hole perimeter info
                            this.holes.RemoveLast();
                            this.holes.AddLast(-7);
                            this.holes.AddLast(holePerimeter);//second S

                            //mark first triangle
                            M[V[c2]] = c2 + 1;
                            M[V[next(c2)]] = next(c2) + 1;
                            M[V[prev(c2)]] = prev(c2) + 1;

                            holeStartingComponents.AddLast(numOfComponents);


                            break;
                        }
                        //else start coding

                        this.holes.AddLast(-4);
                        this.holes.AddLast(holePerimeter);//opposite visited to all and border marked

                        //mark first triangle
                        M[V[c2]] = c2 + 1;
                        M[V[next(c2)]] = next(c2) + 1;
                        M[V[prev(c2)]] = prev(c2) + 1;

                        compress(O[next(c2)]);

                        holeStartingComponents.AddLast(numOfComponents);

                    }
                    else
                    {//free corner next to the hole exists

                        //mark first triangle
                        M[V[c2]] = c2 + 1;
                        M[V[next(c2)]] = next(c2) + 1;
                        M[V[prev(c2)]] = prev(c2) + 1;

                        this.holes.AddLast(-2);
                        this.holes.AddLast(holePerimeter);

                        holeStartingComponents.AddLast(numOfComponents);
                    }

                    break;//created outer corner




                // All three corners are boundary: either the triangle lies on a hole by two edges,
                // or its vertices touch holes through neighbours.
                case 3: //start corner = isolated triangle - one or two holes

                    //single hole permieter - triangle boundary or mesh invisibility
                    if (O[next(c2)] == -1 && O[prev(c2)] == -1)
                    {

                        initFirstTriangle(c2);
                        holeStartingComponents.AddLast(numOfComponents);
                        markHole(next(c2));
                        holePerimeter = this.holes.Last.Value;
                        this.holes.RemoveLast();
                        this.holes.RemoveLast();
                        this.holes.AddLast(-3);
                        this.holes.AddLast(holePerimeter);

                        //begins with creating first holebounding triangle - allready marked with holes.
                        //only start triangle needs to be marked -  M[V[next(c2)] is already marked by markHole()
                        M[V[c2]] = c2 + 1;
                        M[V[next(c2)]] = next(c2) + 1;
                        M[V[prev(c2)]] = prev(c2) + 1;
                        break;
                    }


                    //hole permieter - one side of the triangle is on the boundary and it's opposites are visited
                    if (O[prev(c2)] != -1 && O[next(c2)] != -1)
                    {
                        initFirstTriangle(c2);


                        //start decoding
                        //mark first triangle
                        M[V[c2]] = c2 + 1;
                        M[V[next(c2)]] = next(c2) + 1;
                        M[V[prev(c2)]] = prev(c2) + 1;


                        holeStartingComponents.AddLast(numOfComponents);

                        //hole bounding
                        markHole(next(c2));//indirectly - and saves hole info
                        compress(O[prev(c2)]);//visited bounding triangles at the right

                        compress(O[next(c2)]);//visited bounding triangles at the left

                        holePerimeter = this.holes.Last.Value;
                        this.holes.RemoveLast();
                        this.holes.RemoveLast();
                        this.holes.AddLast(-6);
                        this.holes.AddLast(holePerimeter);


                        break;

                    }

                    // Turns the triangle so its single inner neighbour lies across next(c2).
                    if (O[prev(c2)] != -1) c2 = prev(c2);

                    initFirstTriangle(c2);

                    //hole bounding - determine perimeter - for right side of the mesh
                    markHole(next(c2));
                    holePerimeter = this.holes.Last.Value;
                    this.holes.RemoveLast();//save hole perimeter info
                    this.holes.RemoveLast();

                    if (M[V[prev(c2)]] == -1)
                    {//left and right corners are allready on the boundary - marked by hole marking
                        //begins with first left side hole S by marking first right corner
                        this.holes.AddLast(-8);
                        this.holes.AddLast(holePerimeter);
                        markHole(prev(c2));//move S to other side of the hole
                        holePerimeter = this.holes.Last.Value;
                        this.holes.RemoveLast();//save hole perimeter info
                        this.holes.RemoveLast();
                        this.holes.AddLast(-8);
                        this.holes.AddLast(holePerimeter);//second S

                        //mark first triangle
                        M[V[c2]] = c2 + 1;
                        M[V[next(c2)]] = next(c2) + 1;
                        M[V[prev(c2)]] = prev(c2) + 1;

                        holeStartingComponents.AddLast(numOfComponents);

                        break;
                    }
                    //else start coding

                    //mark first triangle
                    M[V[c2]] = c2 + 1;
                    M[V[next(c2)]] = next(c2) + 1;
                    M[V[prev(c2)]] = prev(c2) + 1;

                    // This branch records -5 after compressing the side, unlike the others which
                    // record before, so the decoder must read entries in this order.
                    compress(O[next(c2)]);
                    this.holes.AddLast(-5);
                    this.holes.AddLast(holePerimeter);

                    holeStartingComponents.AddLast(numOfComponents);

                    break;

                default:
                    initFirstTriangle(c2);//notifies new start

                    //mark first triangle
                    M[V[c2]] = c2 + 1;
                    M[V[next(c2)]] = next(c2) + 1;
                    M[V[prev(c2)]] = prev(c2) + 1;
                    break;
            }
#endregion

            // The main traversal leaves through the edge facing c2; if a side compression already
            // took that triangle nothing is left to do.
            if (U[tri(O[c2])] == 0)//next to start corner
            {
                compress(O[c2]);
            }
            else Console.WriteLine("can't compress ... U[" + tri(O[c2]) + "]");
        }


        /// <summary>
        /// Marks a start triangle visited without emitting a symbol and reports its corners in
        /// order c, next, prev.
        /// </summary>
        private void initFirstTriangle(int firstTriangleCorner)
        {
            U[tri(firstTriangleCorner)] = 1;
            visitedTriangles.AddLast(tri(firstTriangleCorner));

            if (firstTriangleEventHandler != null)
            {
                TopologyEventData tod = new TopologyEventData();
                tod.CornerVertexIndex = V[firstTriangleCorner];
                tod.LeftCornerVertexIndex = V[next(firstTriangleCorner)];
                tod.RightCornerVertexIndex = V[prev(firstTriangleCorner)];
                firstTriangleEventHandler(this, tod);
            }
        }

        /// <summary>
        /// Fires when the traversal reaches a vertex not yet numbered; O[c] is the triangle the
        /// traversal came from.
        /// </summary>
        private void compressNewVector(int c)
        {
            if (newVectorEventHandler != null)
            {
                TopologyEventData tod = new TopologyEventData();
                tod.CornerVertexIndex = V[c];
                tod.OpositeCornerVertexIndex = V[O[c]];
                tod.LeftCornerVertexIndex = V[prev(O[c])];
                tod.RightCornerVertexIndex = V[next(O[c])];

                tod.NewTriangleIndex = tri(c);
                tod.LastTriangleIndex = tri(O[c]);

                newVectorEventHandler(this, tod);
            }
        }
        private void CEvent(int c)
        {
            if (C_EventHandler != null)
            {
                TopologyEventData tod = new TopologyEventData();
                tod.CornerVertexIndex = V[c];
                tod.OpositeCornerVertexIndex = V[O[c]];
                tod.LeftCornerVertexIndex = V[prev(O[c])];
                tod.RightCornerVertexIndex = V[next(O[c])];

                tod.NewTriangleIndex = tri(c);
                tod.LastTriangleIndex = tri(O[c]);

                C_EventHandler(this, tod);
            }
        }
        private void LEvent(int c)
        {
            if (L_EventHandler != null)
            {
                TopologyEventData tod = new TopologyEventData();
                tod.CornerVertexIndex = V[c];
                tod.OpositeCornerVertexIndex = V[O[c]];
                tod.LeftCornerVertexIndex = V[prev(O[c])];
                tod.RightCornerVertexIndex = V[next(O[c])];

                tod.NewTriangleIndex = tri(c);
                tod.LastTriangleIndex = tri(O[c]);

                L_EventHandler(this, tod);
            }
        }
        private void EEvent(int c)
        {
            if (E_EventHandler != null)
            {
                TopologyEventData tod = new TopologyEventData();
                tod.CornerVertexIndex = V[c];
                tod.OpositeCornerVertexIndex = V[O[c]];
                tod.LeftCornerVertexIndex = V[prev(O[c])];
                tod.RightCornerVertexIndex = V[next(O[c])];

                tod.NewTriangleIndex = tri(c);
                tod.LastTriangleIndex = tri(O[c]);

                E_EventHandler(this, tod);
            }
        }
        private void REvent(int c)
        {
            if (R_EventHandler != null)
            {
                TopologyEventData tod = new TopologyEventData();
                tod.CornerVertexIndex = V[c];
                tod.OpositeCornerVertexIndex = V[O[c]];
                tod.LeftCornerVertexIndex = V[prev(O[c])];
                tod.RightCornerVertexIndex = V[next(O[c])];

                tod.NewTriangleIndex = tri(c);
                tod.LastTriangleIndex = tri(O[c]);

                R_EventHandler(this, tod);
            }
        }
        private void SEvent(int c)
        {
            if (S_EventHandler != null)
            {
                TopologyEventData tod = new TopologyEventData();
                tod.CornerVertexIndex = V[c];
                tod.OpositeCornerVertexIndex = V[O[c]];
                tod.LeftCornerVertexIndex = V[prev(O[c])];
                tod.RightCornerVertexIndex = V[next(O[c])];

                tod.NewTriangleIndex = tri(c);
                tod.LastTriangleIndex = tri(O[c]);

                S_EventHandler(this, tod);
            }
        }


        /// <summary>
        /// Compression loop - based on visited CLERS symbols
        /// </summary>
        /// <param name="c">->corner to perform compression at</param>
        private void compress(int c)
        {
            // Each pass enters triangle tri(c) from the triangle across edge c and writes its
            // symbol at lastTriangle-1.
            while (true)
            {
                //move compression cursor to new triangle

                U[tri(c)] = 1;
                visitedTriangles.AddLast(tri(c));

                lastTriangle++;

                // U above 1 marks an S triangle met again, so the pair (S position, current
                // position) is stored as a handle, offset by components and invisible triangles as
                // the decoder counts them.
                // Both sides are checked: a triangle between two S triangles records two handles.
                if (right(c) != -1)
                    if (U[tri(right(c))] > 1)//right triangle is S
                    {
                        handles.AddLast(U[tri(right(c))] + 3 * numOfComponents);
                        // Example: lastTriangle 5, first component, no invisible triangles gives
                        // (5+0+0)*3+1 = 16.
                        handles.AddLast((lastTriangle + numOfComponents + invisibleTriangles) * 3 + 1);
                    }
                if (left(c) != -1)
                    if (U[tri(left(c))] > 1)//left triangle is S
                    {
                        handles.AddLast(U[tri(left(c))] + 3 * numOfComponents);
                        handles.AddLast((lastTriangle + numOfComponents + invisibleTriangles) * 3 + 2);
                    }

                //notify new vertex
                if (M[V[c]] <= 0)
                {
                    compressNewVector(c);
                    // A vertex reached by a hole walk is coded once, at its first visit.
                    if (M[V[c]] == -2) M[V[c]] = c + 1;
                }


                //C event
                if (M[V[c]] == 0)
                {
                    CLERS[lastTriangle - 1] = 0;

                    CEvent(c);
                    M[V[c]] = c + 1;

                    //move to next triangle
                    c = right(c);
                    continue;

                }
                //S event on hole boundary
                else if (M[V[c]] == -1)
                {
                    sCounter++;

                    CLERS[lastTriangle - 1] = 4;

                    SEvent(c);
                    markHole(c);
                    // Set after the hole walk, which marks the tip -2 as well.
                    M[V[c]] = c + 1;

                    //move to next triangle
                    c = right(c);
                    continue;
                }

                else if ((right(c) == -1 || (right(c) != -1 && U[tri(right(c))] > 0)))
                { //R event or E event
                    if (left(c) == -1 || (left(c) != -1 && U[tri(left(c))] > 0))
                    {
                        //E event
                        CLERS[lastTriangle - 1] = 2;

                        EEvent(c);
                        // E ends this branch; the caller either resumes the other side of an S or
                        // ends the component.
                        return;
                    }
                    else
                    { //R event
                        CLERS[lastTriangle - 1] = 3;

                        REvent(c);

                        //move to left
                        c = left(c);
                        continue;
                    }
                }

                else if (left(c) == -1 || (left(c) != -1 && U[tri(left(c))] > 0))
                {
                    //L event
                    CLERS[lastTriangle - 1] = 1;

                    LEvent(c);

                    //move to right
                    c = right(c);
                    continue;
                }
                else
                {
                    // Both sides open and the tip already visited: a real split only if the vertex
                    // still touches the boundary; otherwise it is encoded as C.
                    if (checkAvailability(c))
                    {
                        sCounter++;
                        // Records where the S was emitted, in the +2 slot form used by the handles
                        // list, so a later visit can pair it.
                        U[tri(c)] = (lastTriangle + invisibleTriangles) * 3 + 2;

                        CLERS[lastTriangle - 1] = 4;


                        SEvent(c);
                        // Recursion handles the right branch first; the depth grows with the
                        // number of nested S symbols.
                        compress(right(c));
                        c = left(c);
                        // The right branch may already have covered the left triangle; then this
                        // branch ends.
                        if (U[tri(c)] > 0) return;

                    }
                    else
                    {
                        // This C revisits a vertex, yet still reports it as new for the geometry
                        // listener.
                        compressNewVector(c);

                        CLERS[lastTriangle - 1] = 0;

                        CEvent(c);
                        c = right(c);
                    }
                }
            }
        }

        /// <summary>
        /// performs hole markup - hole perimeter calculation and marking the M array accordingly
        /// </summary>
        /// <param name="c">->first triangle on the boundary</param>
        private void markHole(int c)
        {
            // Walks around the hole starting at c, rotating across neighbours until an edge
            // without one is found, counting the boundary vertices.
            int perimeter = 0;
            int temp;

            temp = c;//remember first corner to determine hole border

            //set start
            c = next(c);

            //hole bounding
            while (true)
            {
                if (O[c] != -1)
                {//selected non opposite corner to compress at
                    // Swings around the current vertex to the next triangle sharing it.
                    c = prev(O[c]);//set c at visited corner in the next triangle
                    // The walk stops when it is back at the starting triangle's corner.
                    if (prev(c) == temp)
                        break;
                    continue;
                }

                c = prev(c);

                // -2 means reached by a hole walk, which stops later S events on these vertices;
                // the first visit as a tip codes the vertex and makes M positive.
                M[V[c]] = -2;//mark visited
                perimeter++;
            }

            this.holes.AddLast(sCounter);//save hole info
            this.holes.AddLast(perimeter);

            // Each hole adds perimeter+2 invisible triangles counted in positions; example:
            // perimeter 4 adds 6.
            this.invisibleTriangles += perimeter + 2;
        }


        /// <summary>
        /// Check for isolated vertex availability at corner
        /// </summary>
        /// <param name="c">->Corner</param>
        /// <returns>true if availability is granted or false if isolated vertex is not available</returns>
        private bool checkAvailability(int c)
        {

            // Swings around the tip vertex through neighbours, looking for a boundary edge or the
            // corner that first reached it.
            int temp = next(c);
            temp = prev(O[temp]);

            while (prev(temp) != c)
            {
                if (O[temp] == -1)
                {//available
                    return true;
                }
                temp = prev(O[temp]);

                // M holds corner+1, so subtracting 1 gives the corner that first reached this
                // vertex.
                if (prev(temp) == M[V[c]] - 1)
                {//start corner reached
                    return true;
                }
            }

            return false;//no available
        }

        private int next(int c)
        {
            // Corners 3t, 3t+1, 3t+2 form a cycle: 5 -> 3, 3 -> 4.
            return c % 3 == 2 ? c - 2 : c + 1;
        }

        private int prev(int c)
        {
            return c % 3 == 0 ? c + 2 : c - 1;
        }

        private int tri(int c)
        {
            return c / 3;
        }

        private int left(int c)
        {
            // Neighbour across the edge facing prev(c), or -1 on a boundary.
            return O[prev(c)];
        }

        private int right(int c)
        {
            return O[next(c)];
        }




        public int getNumOfComponents()
        {
            return numOfComponents;
        }

        public Integer[] getHandles()
        {
            Integer[] output = new Integer[handles.Count];

            int i = 0;
            foreach (Integer h in this.handles)
            {
                output[i] = h;
                i++;
            }

            return output;
        }

        public Integer[] getHoles()
        {
            Integer[] output = new Integer[holes.Count];

            int i = 0;
            foreach (Integer h in this.holes)
            {
                output[i] = h;
                i++;
            }

            return output;
        }

        public Integer[] getHoleStarts()
        {
            Integer[] output = new Integer[holeStartingComponents.Count];

            int i = 0;
            foreach (Integer h in this.holeStartingComponents)
            {
                output[i] = h;
                i++;
            }
            return output;
        }

        public int[] getVisitedTriangles()
        {
            // Empties the list while copying, so a second call returns an empty array.
            int[] result = new int[visitedTriangles.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = visitedTriangles.First.Value;
                visitedTriangles.RemoveFirst();
            }
            return result;
        }
        public int[] getO()
        {
            return O;
        }

        public int[] getV()
        {
            return V;
        }

    }
}
