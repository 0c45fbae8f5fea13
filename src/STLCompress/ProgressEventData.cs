/*
 * Event argument that carries one float progress value, set by the raiser.
 */
using System;

namespace STLCompress
{
    public class ProgressEventData : EventArgs
    {
        private float progress;

        public float Progress
        {
            get { return progress; }
            set { progress = value; }
        }
    }
}
