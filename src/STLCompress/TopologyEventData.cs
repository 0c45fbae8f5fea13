/*
 * Event argument that carries corner and triangle indices for one topology step through plain
 * get/set properties over backing fields.
 */
using System;

namespace STLCompress
{
    public class TopologyEventData : EventArgs
    {
        /// <summary>
        /// Every index starts at -1, so a property the raiser never sets reads as -1.
        /// </summary>
        private int corner = -1;
        private int opositeCorner = -1;
        private int leftCorner = -1;
        private int rightCorner = -1;
        private int lastTriangle = -1;
        private int newTriangle = -1;

        public int CornerVertexIndex
        {
            get { return corner; }
            set { corner = value; }
        }

        public int OpositeCornerVertexIndex
        {
            get { return opositeCorner; }
            set { opositeCorner = value; }
        }

        public int LeftCornerVertexIndex
        {
            get { return leftCorner; }
            set { leftCorner = value; }
        }

        public int RightCornerVertexIndex
        {
            get { return rightCorner; }
            set { rightCorner = value; }
        }

        /// <summary>
        /// The two triangle indices are stored independently of the four corner values; nothing
        /// here links or checks them.
        /// </summary>
        public int LastTriangleIndex
        {
            get { return lastTriangle; }
            set { lastTriangle = value; }
        }

        public int NewTriangleIndex
        {
            get { return newTriangle; }
            set { newTriangle = value; }
        }
    }
}
