/*
 * DataSet collects vertices and triangles into arrays sized at construction and filled by index
 * through AddVertex and AddTriangle. GetMesh builds a TriangleMesh from those arrays on its first
 * call.
 */
using System;
using System.Collections.Generic;

namespace STLCompress
{
    internal struct PropertyInfo
    {
        public string name;
        public Type type;

        public PropertyInfo(string name, Type type)
        {
            this.name = name;
            this.type = type;
        }
    }

    public class DataSet
    {
        int numberOfCells;
        int numberOfVertices;
        TriangleMesh mesh;
        Point3D[] verticesArray;
        Triangle[] cellArray;
        bool containsPolygons;
        bool containsVerticesNormals;
        bool containsCellsNormals;
        bool containsCellsNeighbours;

        internal List<PropertyInfo> vertexPropertyInfoList;

        public DataSet(int numberOfVertices, int numberOfCells, int typeOfCell = 0)
        {
            this.numberOfVertices = numberOfVertices;
            this.numberOfCells = numberOfCells;
            // Only typeOfCell 0 allocates the triangle array; with any other value cellArray stays
            // null, so AddTriangle throws and GetMesh yields a mesh whose Triangles are null.
            if (typeOfCell == 0)
            {
                cellArray = new Triangle[numberOfCells];
            }

            verticesArray = new Point3D[numberOfVertices];
        }

        public TriangleMesh GetMesh()
        {
            // The mesh is created once and cached, so repeated calls return the same TriangleMesh
            // object.
            if (mesh == null)
            {
                mesh = new TriangleMesh();
                mesh.Points = verticesArray;
                mesh.Triangles = cellArray;
            }

            return mesh;
        }

        public void AddVertex(int index, Point3D vertex)
        {
            verticesArray[index] = vertex;
        }

        public void AddTriangle(int index, Triangle triangle)
        {
            cellArray[index] = triangle;
        }
    }
}
