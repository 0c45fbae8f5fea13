/*
 * Rebuilds a triangle mesh's connectivity as a corner table from a decoded symbol stream plus
 * component, hole and handle tables. Run loads those inputs, initTopology sizes and resets the
 * tables, and then startTopologyDecompression is called once per component. That method lays a
 * start triangle and hands off to decompressTopology, which appends one triangle per symbol and
 * uses zip, checkHandle and createHoleTopology to glue edges together. All methods share cursor
 * fields (lastTriangle, lastVertex, lastCLERS, lastHole, lastHandle, sCounter) that only move
 * forward, so the inputs must be consumed in the order they were produced. The results are read
 * afterwards through the get methods.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace STLCompress
{
    public class EdgebreakerTopologyDecompressor
    {
        /// <summary>
        /// Symbol stream with one code per appended triangle; decompressTopology handles codes 0 to
        /// 4 and reads them in order through lastCLERS.
        /// </summary>
        private int[] CLERS;
        /// <summary>
        /// Flat pairs. holes[2i] is either the split count at which the hole occurs or, at a
        /// component start, a negative type code from -1 to -9; holes[2i+1] is the length passed to
        /// createHoleTopology.
        /// </summary>
        private int[] holes;
        /// <summary>
        /// Flat pairs (target, trigger): when corner handles[k+1] is reached it is glued to corner
        /// handles[k]. Pairs are consumed two values at a time.
        /// </summary>
        private int[] handles;
        /// <summary>
        /// Component indices that are followed by a hole entry. They are consumed in order and
        /// matched against the rising component index, so they must be ascending.
        /// </summary>
        private int[] holeStarts;
        /// <summary>
        /// Index of every triangle built by createHoleTopology, in creation order.
        /// </summary>
        private int[] invisibleTriangles;
        /// <summary>
        /// Vertex of each corner; corner c belongs to triangle c / 3, and -1 means the vertex is
        /// not yet assigned.
        /// </summary>
        private int[] V;
        /// <summary>
        /// Opposite corner of each corner, or a marker: -3 untouched, -1 an edge left free for a
        /// later match, -2 an edge that zip must still pair.
        /// </summary>
        private int[] O;
        /// <summary>
        /// Corners found already glued after a split branch returned, collected by
        /// decompressTopology.
        /// </summary>
        private List<int> escapeCorners;
        private List<int> usedHoles = new List<int>();
        /// <summary>
        /// First read as the component count, then reused by Run as the index of the component
        /// being started, which startTopologyDecompression compares with holeStarts.
        /// </summary>
        private int numOfComponents;
        private int lastTriangle;
        private int lastVertex;
        private int lastHandle;
        private int lastCLERS;
        private int lastHole;
        private int lastHoleStart;
        /// <summary>
        /// Number of split symbols (code 4) seen so far; checkHole compares it with the current
        /// hole entry.
        /// </summary>
        private int sCounter;
        private int invisibleTriCounter;
        /// <summary>
        /// Last corner pair matched by zip; the -4 start case reads both to unify vertices.
        /// </summary>
        private int lastCorner1;
        private int lastCorner2;
        private Stream inputStream;
        /// <summary>
        /// When set and readable, Run takes all of its inputs from this stream.
        /// </summary>
        public Stream InputStream
        {
            get { return inputStream; }
            set { inputStream = value; }
        }

        public EdgebreakerTopologyDecompressor()
        {
        }

        /// <summary>
        /// Uses the stream when it is readable and then ignores the arguments. The stream holds a
        /// component count, then the handles, holes and holeStarts arrays as length-prefixed Int32
        /// lists, then the arithmetic-coded symbol stream.
        /// </summary>
        public void Run(int[] clers, int numOfComps, int[] holes, int[] hStarts, int[] handles)
        {
            if (inputStream != null && inputStream.CanRead)
            {
                BinaryReader br = new BinaryReader(inputStream);
                ArithCoder arithCoder = new ArithCoder(inputStream);
                numOfComponents = br.ReadInt32();
                this.handles = readInt32Array(br);
                this.holes = readInt32Array(br);
                holeStarts = readInt32Array(br);
                CLERS = arithCoder.DecodeUnsigned();
            }
            else
            {
                CLERS = clers;
                numOfComponents = numOfComps;
                this.holes = holes;
                holeStarts = hStarts;
                this.handles = handles;
            }
            initTopology();
            // Every component is started, also a one-triangle component that has no symbols.
            int components = numOfComponents;
            // Because this is a do-while, one component is started even when the count is zero.
            numOfComponents = 0;
            do
            {
                startTopologyDecompression();
                numOfComponents++;
            } while (numOfComponents < components);
        }

        /// <summary>
        /// Same flow as the other overload, but it needs a readable InputStream and throws
        /// otherwise.
        /// </summary>
        public void Run()
        {
            if (inputStream != null && inputStream.CanRead)
            {
                BinaryReader br = new BinaryReader(inputStream);
                ArithCoder arithCoder = new ArithCoder(inputStream);
                numOfComponents = br.ReadInt32();
                handles = readInt32Array(br);
                holes = readInt32Array(br);
                holeStarts = readInt32Array(br);
                CLERS = arithCoder.DecodeUnsigned();
            }
            else
            {
                throw new Exception("Can't read data! Input stream missing!");
            }

            initTopology();
            // Every component is started, also a one-triangle component that has no symbols.
            int components = numOfComponents;
            numOfComponents = 0;

            do
            {
                startTopologyDecompression();
                numOfComponents++;
            } while (numOfComponents < components);
        }

        /// <summary>
        /// Reads an unsigned length and then that many Int32 values; a length above int.MaxValue is
        /// rejected before any value is read.
        /// </summary>
        private static int[] readInt32Array(BinaryReader br)
        {
            uint len = br.ReadUInt32();
            if (len > int.MaxValue)
                throw new InvalidDataException("Array length out of range.");
            List<int> values = new List<int>();
            for (uint i = 0; i < len; i++)
            {
                values.Add(br.ReadInt32());
            }
            return values.ToArray();
        }

        /// <summary>
        /// Sizes the tables for every triangle that can be created: one per symbol, one start
        /// triangle per component, and holeLength + 2 per hole whose type is not -9. Example: 10
        /// symbols, 1 component and one hole of length 4 give 11 + 6 = 17 triangles, so V and O
        /// hold 51 corners and invisibleTriangles holds 6. Overflow raises OverflowException, and
        /// an odd trailing holes value is ignored.
        /// </summary>
        private void initTopology()
        {
            if (numOfComponents < 0)
                throw new InvalidDataException("Number of components out of range.");
            int trianglesCount;
            checked
            {
                trianglesCount = CLERS.Length + numOfComponents;
                for (int i = 0; i < holes.Length / 2; i++)
                {
                    if (holes[2 * i] != -9)
                    {
                        if (holes[2 * i + 1] < 0)
                            throw new InvalidDataException("Hole length out of range.");
                        trianglesCount += holes[2 * i + 1] + 2;
                    }
                }
                invisibleTriangles = new int[trianglesCount - (CLERS.Length + numOfComponents)];
                V = new int[3 * (trianglesCount)];
                O = new int[3 * (trianglesCount)];
            }
            // Every corner starts unassigned (V = -1) and untouched (O = -3).
            for (int i = 0; i < V.Length; i++)
            {
                V[i] = -1;
                O[i] = -3;
            }
            lastTriangle = -1;
            lastVertex = -1;
            lastHandle = 0;
            lastHole = 0;
            lastHoleStart = 0;
            lastCLERS = 0;
            sCounter = 0;
            invisibleTriCounter = 0;
            escapeCorners = new List<int>();
        }

        /// <summary>
        /// Creates the start triangle from three fresh vertices, leaves the edges at c + 1 and c +
        /// 2 free, and grows the component from corner c. If this component is the next holeStarts
        /// entry, the type of the current hole entry decides how the first hole fan is glued to the
        /// start triangle and which corners decoding starts from. The fan starts at corner c + 3
        /// because it is appended right after the start triangle.
        /// </summary>
        private void startTopologyDecompression()
        {
            lastTriangle += 1;
            int c = 3 * lastTriangle;
            lastVertex += 1;
            V[c] = lastVertex;
            lastVertex += 1;
            V[c + 1] = lastVertex;
            lastVertex += 1;
            V[c + 2] = lastVertex;
            O[c + 1] = -1;
            O[c + 2] = -1;
            if (holeStarts.Length != 0 && lastHoleStart < holeStarts.Length)
            {
                if (holeStarts[lastHoleStart] == numOfComponents)
                {
                    lastHoleStart++;
                    if (holes.Length != 0 && 2 * lastHole < holes.Length)
                    {
                        switch (holes[2 * lastHole])
                        {
                            // The fan is glued across the edge of corner c + 2 (next of c + 1),
                            // and decoding then continues from c.
                            case -1:
                                createHoleTopology(c + 1, holes[2 * lastHole + 1]);
                                lastHole++;
                                decompressTopology(c);
                                if (!usedHoles.Contains(-1))
                                    usedHoles.Add(-1);
                                break;
                            case -2:
                                createHoleTopology(c + 1, holes[2 * lastHole + 1]);
                                lastHole++;
                                // c + 10 is the free edge of the fan's first ring triangle
                                // (corners c + 9 to c + 11). It is glued to the start edge at c +
                                // 1, and V[c + 2] is written into corners c + 9 and c + 14.
                                O[c + 1] = c + 10;
                                O[c + 10] = c + 1;
                                V[c + 9] = V[c + 2];
                                V[c + 14] = V[c + 2];
                                decompressTopology(c);
                                if (!usedHoles.Contains(-2))
                                    usedHoles.Add(-2);
                                break;
                            case -3:
                                createHoleTopology(c + 2, holes[2 * lastHole + 1]);
                                lastHole++;
                                O[c + 2] = c + 10;
                                O[c + 10] = c + 2;
                                O[c + 1] = c + 13;
                                O[c + 13] = c + 1;
                                V[c + 9] = V[c];
                                V[c + 14] = V[c];
                                V[c + 12] = V[c + 2];
                                V[c + 17] = V[c + 2];
                                decompressTopology(c + 5);
                                if (!usedHoles.Contains(-3))
                                    usedHoles.Add(-3);
                                break;
                            case -4:
                                createHoleTopology(c + 1, holes[2 * lastHole + 1]);
                                lastHole++;
                                decompressTopology(c + 1);
                                // After the first branch, lastCorner1 and lastCorner2 hold the
                                // pair zip matched last, and the vertices next to them are unified
                                // before the second branch decodes from c.
                                V[prev(lastCorner1)] = V[next(lastCorner2)];
                                V[prev(O[next(lastCorner1)])] = V[next(lastCorner2)];
                                decompressTopology(c);
                                if (!usedHoles.Contains(-4))
                                    usedHoles.Add(-4);
                                break;
                            case -5:
                                createHoleTopology(c + 2, holes[2 * lastHole + 1]);
                                lastHole++;
                                O[c + 2] = c + 10;
                                O[c + 10] = c + 2;
                                V[c + 9] = V[c];
                                V[c + 14] = V[c];
                                decompressTopology(c + 1);
                                decompressTopology(c + 5);
                                if (!usedHoles.Contains(-5))
                                    usedHoles.Add(-5);
                                break;
                            case -6:
                                createHoleTopology(c + 2, holes[2 * lastHole + 1]);
                                lastHole++;
                                decompressTopology(c + 2);
                                decompressTopology(c + 1);
                                decompressTopology(c + 5);
                                if (!usedHoles.Contains(-6))
                                    usedHoles.Add(-6);
                                break;
                            case -7:
                                // Two hole entries are consumed, one fan on each of two start
                                // edges, before decoding from c.
                                createHoleTopology(c + 1, holes[2 * lastHole + 1]);
                                lastHole++;
                                createHoleTopology(c, holes[2 * lastHole + 1]);
                                lastHole++;
                                decompressTopology(c);
                                if (!usedHoles.Contains(-7))
                                    usedHoles.Add(-7);
                                break;
                            case -8:
                                createHoleTopology(c + 2, holes[2 * lastHole + 1]);
                                lastHole++;
                                O[c + 2] = c + 10;
                                O[c + 10] = c + 2;
                                V[c + 9] = V[c];
                                V[c + 14] = V[c];
                                createHoleTopology(c, holes[2 * lastHole + 1]);
                                lastHole++;
                                decompressTopology(c + 5);
                                if (!usedHoles.Contains(-8))
                                    usedHoles.Add(-8);
                                break;
                            case -9:
                                // Consumes the hole entry but decodes nothing, so this component
                                // keeps only its start triangle and reads no symbols.
                                lastHole++;
                                if (!usedHoles.Contains(-9))
                                    usedHoles.Add(-9);
                                break;
                            default:
                                // An unknown type is reported and decoded as a plain start, and
                                // lastHole is not advanced, so the same entry stays current.
                                System.Console.WriteLine("Unknown type of starting component");
                                decompressTopology(c);
                                break;
                        }
                    }
                }
                else
                {
                    decompressTopology(c);
                }
            }
            else
            {
                decompressTopology(c);
            }
        }

        /// <summary>
        /// Appends holeLength + 2 triangles and records each one in invisibleTriangles. In order
        /// these are a copy of c's triangle glued across the edge opposite next(c), a triangle
        /// whose three corners share one vertex, holeLength - 1 triangles that each add a fresh
        /// vertex, and a closing triangle. Example: holeLength 3 appends 5 triangles and 2 new
        /// vertices.
        /// </summary>
        private void createHoleTopology(int c, int holeLength)
        {
            lastTriangle += 1;
            invisibleTriangles[invisibleTriCounter] = lastTriangle;
            invisibleTriCounter++;
            O[next(c)] = 3 * lastTriangle;
            O[3 * lastTriangle] = next(c);
            V[3 * lastTriangle] = V[prev(c)];
            V[3 * lastTriangle + 1] = V[c];
            V[3 * lastTriangle + 2] = V[next(c)];
            // Step onto the copied triangle, mark its edge at prev as free, and move to the corner
            // whose edge takes the next triangle.
            c = O[next(c)];
            O[prev(c)] = -1;
            c = next(c);

            lastTriangle += 1;
            invisibleTriangles[invisibleTriCounter] = lastTriangle;
            invisibleTriCounter++;
            O[c] = 3 * lastTriangle;
            O[3 * lastTriangle] = c;
            V[3 * lastTriangle] = V[prev(c)];
            V[3 * lastTriangle + 1] = V[prev(c)];
            V[3 * lastTriangle + 2] = V[prev(c)];
            c = next(O[c]);
            int lastC = next(c);
            // Each pass hangs a triangle on the current edge, gives it a new vertex, leaves one
            // edge free and walks c to the new triangle's outer edge.
            for (int i = 0; i < holeLength - 1; i++)
            {
                lastTriangle += 1;
                invisibleTriangles[invisibleTriCounter] = lastTriangle;
                invisibleTriCounter++;
                O[c] = 3 * lastTriangle;
                O[3 * lastTriangle] = c;
                lastVertex += 1;
                V[3 * lastTriangle] = lastVertex;
                V[3 * lastTriangle + 1] = V[prev(c)];
                V[3 * lastTriangle + 2] = V[next(c)];
                c = prev(O[c]);
                O[prev(c)] = -1;
            }
            lastTriangle += 1;
            invisibleTriangles[invisibleTriCounter] = lastTriangle;
            invisibleTriCounter++;
            O[c] = 3 * lastTriangle;
            O[3 * lastTriangle] = c;
            V[3 * lastTriangle] = V[prev(c)];
            V[3 * lastTriangle + 1] = V[prev(c)];
            V[3 * lastTriangle + 2] = V[next(c)];
            c = prev(O[c]);
            O[prev(c)] = -1;
            // Closes the ring by pairing the last outer corner with lastC, the spare corner of the
            // one-vertex triangle.
            O[c] = lastC;
            O[lastC] = c;
        }

        /// <summary>
        /// Each pass appends a triangle across the edge opposite gate corner c, copies that edge's
        /// two vertices, moves c to the new triangle's corner after the apex, and reads one symbol.
        /// That symbol decides the apex vertex (3 * lastTriangle) and which edge is the next gate.
        /// The loop ends only on code 2, or after a code 4 branch whose other edge is already
        /// glued; running past the end of CLERS throws IndexOutOfRangeException.
        /// </summary>
        private void decompressTopology(int c)
        {
            do
            {
                lastTriangle += 1;
                O[c] = 3 * lastTriangle;
                O[3 * lastTriangle] = c;
                V[3 * lastTriangle + 1] = V[prev(c)];
                V[3 * lastTriangle + 2] = V[next(c)];
                c = next(O[c]);
                switch (readNext(CLERS))
                {
                    // The apex gets a fresh vertex, the edge at next(c) stays free, and decoding
                    // continues across the edge at c.
                    case 0:
                        O[next(c)] = -1;
                        lastVertex += 1;
                        V[3 * lastTriangle] = lastVertex;
                        break;
                    // The edge at next(c) awaits matching. Unless it closes a handle, zip pairs it
                    // with a free edge and fills in the apex vertex, which is still -1 here.
                    case 1:
                        O[next(c)] = -2;
                        if (!checkHandle(next(c)))
                        {
                            zip(next(c));
                        }
                        break;
                    // Both remaining edges await matching and this branch ends; only next(c) is
                    // zipped, and only when it does not close a handle.
                    case 2:
                        O[c] = -2;
                        O[next(c)] = -2;
                        checkHandle(c);
                        if (!checkHandle(next(c)))
                        {
                            zip(next(c));
                        }
                        return;
                    // The edge at c awaits matching, and decoding continues across next(c) while
                    // the apex stays unassigned until a zip fills it.
                    case 3:
                        O[c] = -2;
                        checkHandle(c);
                        c = next(c);
                        break;
                    // If sCounter matches the current hole entry, the apex gets a new vertex, a
                    // fan is glued across the edge at next(c), and decoding continues across c.
                    // Otherwise the edge at c is decoded recursively first.
                    case 4:
                        sCounter += 1;
                        if (checkHole())
                        {
                            lastVertex += 1;
                            V[3 * lastTriangle] = lastVertex;
                            createHoleTopology(c, holes[2 * lastHole + 1]);
                            lastHole++;
                        }
                        else
                        {
                            decompressTopology(c);
                            c = next(c);
                            // If next(c) is still unglued, decoding carries on across it; if the
                            // recursion already glued it, the corner is recorded and this level
                            // ends.
                            if (O[c] < 0)
                            {
                                break;
                            }
                            else
                            {
                                escapeCorners.Add(c);
                                
                                return;
                            }
                        }
                        break;
                    default:
                        System.Console.WriteLine("...unknown CLERS symbol!");
                        break;
                }
            } while (true);
        }

        /// <summary>
        /// Starting from a corner whose edge is marked -2, zip rotates around the shared vertex
        /// until it reaches the first unglued corner. Only if that edge is free (-1) are the two
        /// corners glued and remembered. It then walks the fan from next(c) and copies
        /// V[next(other)] into each unassigned slot it meets. Finally it moves to prev(c), rotates
        /// to the first unglued corner there, and repeats while that corner is -2, so a chain of
        /// pending edges closes in one call.
        /// </summary>
        private void zip(int c)
        {
            do
            {
                int other = next(c);
                while (O[other] >= 0 && O[other] != c)
                {
                    other = next(O[other]);
                }
                if (O[other] != -1) return;
                O[c] = other;
                O[other] = c;
                lastCorner1 = other;
                lastCorner2 = c;
                int deleteCorner = next(c);
                if (V[next(deleteCorner)] < 0)
                {
                    V[next(deleteCorner)] = V[next(other)];
                }
                while (O[deleteCorner] >= 0 && deleteCorner != other)
                {
                    deleteCorner = next(O[deleteCorner]);
                    if (V[next(deleteCorner)] < 0)
                    {
                        V[next(deleteCorner)] = V[next(other)];
                    }
                }
                c = prev(c);
                while (O[c] >= 0 && c != other)
                {
                    c = prev(O[c]);
                }
            } while (O[c] == -2);
        }

        /// <summary>
        /// True only while hole entries remain and the current entry's first value equals the split
        /// count, so holes are recognized in the order they are listed.
        /// </summary>
        private bool checkHole()
        {
            bool result = false;
            if ((2 * (lastHole) < holes.Length) && (sCounter == holes[2 * lastHole]))
                result = true;
            return result;
        }

        /// <summary>
        /// Only the next unconsumed pair is examined. If c is its trigger corner, c and
        /// handles[lastHandle] become opposites, each side is rotated through prev to its first
        /// unglued corner and zipped if that corner is -2, and the cursor moves on by two. Returns
        /// false when nothing matched, so callers zip instead.
        /// </summary>
        private bool checkHandle(int c)
        {
            if (lastHandle < handles.Length)
            {
                bool result = false;
                if (c == handles[lastHandle + 1])
                {
                    result = true;
                    O[c] = handles[lastHandle];
                    O[handles[lastHandle]] = c;
                    int freeCorner = prev(c);
                    while (O[freeCorner] >= 0 && freeCorner != handles[lastHandle])
                    {
                        freeCorner = prev(O[freeCorner]);
                    }
                    if (O[freeCorner] == -2)
                    {
                        zip(freeCorner);
                    }
                    freeCorner = prev(O[c]);
                    while (O[freeCorner] >= 0 && freeCorner != c)
                    {
                        freeCorner = prev(O[freeCorner]);
                    }
                    if (O[freeCorner] == -2)
                    {
                        zip(freeCorner);
                    }
                    lastHandle += 2;
                }
                return result;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the next symbol and advances the shared cursor; reading past the end throws
        /// IndexOutOfRangeException.
        /// </summary>
        private int readNext(int[] clers)
        {
            lastCLERS = lastCLERS + 1;
            return clers[lastCLERS - 1];
        }

        /// <summary>
        /// Next corner in the same triangle, wrapping 3t + 2 back to 3t: next(4) = 5 and next(5) =
        /// 3.
        /// </summary>
        private int next(int c)
        {
            if (c % 3 == 2)
            {
                return c - 2;
            }
            else
            {
                return c + 1;
            }
        }

        /// <summary>
        /// Previous corner in the same triangle: prev(4) = 3 and prev(3) = 5.
        /// </summary>
        private int prev(int c)
        {
            if (c % 3 == 0)
            {
                return c + 2;
            }
            else
            {
                return c - 1;
            }
        }

        /// <summary>
        /// Returns the live array, not a copy, so changes made by a caller show up in this
        /// instance.
        /// </summary>
        public int[] getO()
        {
            return O;
        }

        public int[] getV()
        {
            return V;
        }

        public int[] getInvisibleTriangles()
        {
            return invisibleTriangles;
        }

        public List<int> getEscapeCorners()
        {
            return escapeCorners;
        }
    }
}
