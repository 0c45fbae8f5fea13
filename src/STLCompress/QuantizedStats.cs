/*
 * Supplies bit probabilities to a binary coder through IBinaryStats, as weights out of 1024 or as
 * counts. QuantizedStats is a 127-state machine whose static tables map each state to P0 and P1
 * and to the next state after a 0 or a 1. The two context classes keep one such machine per
 * context and choose which one answers, while BinaryStats keeps plain counts instead. Callers read
 * P0 and P1 before coding a bit, then report that bit with UpdateBit.
 */
using System;

namespace STLCompress
{
    class QuantizedStats:IBinaryStats
    {
        private static int[] p0;
        private static int[] p1;
        private static int[] trans0;
        private static int[] trans1;


        static QuantizedStats()
        {
            p0 = new int[127];
            p1 = new int[127];
            trans0 = new int[127];
            trans1 = new int[127];
            // State 63 is even, at 512 each. Each step up multiplies p by r, so state 126 ends at
            // 0.5 × 0.0375. States below 63 mirror those above with P0 and P1 swapped.
            double p = .5;
            double r = Math.Pow(.0375, 1 / 63.0);
            p0[63] = 512;
            p1[63] = 512;
            trans0[63] = 63 - 1;
            trans1[63] = 63 + 1;
            for (int i = 1; i < 64; i++)
            {
                p *= r;
                p0[63 + i] = (int)(1024.0 * p);
                p1[63 + i] = 1024 - (p0[63 + i]);
                p1[63 - i] = p0[63 + i];
                p0[63 - i] = p1[63 + i];
                trans1[63 + i] = 63 + i + 1;
                trans0[63 - i] = 63 - i - 1;

                // sum is the P0 reached after a zero pulls the probability toward 1 by factor r.
                // The loop walks down to the state whose neighbour below first reaches that
                // weight, and the mirrored trans1 uses 126 − state.
                double sum = r * p + (1.0 - r);
                int tmp = (int)(1024.0 * sum);
                int state = 63+i;
                while (p0[state-1] < tmp)
                {
                    state--;
                }
                trans0[63 + i] = state;
                trans1[63 - i] = 126-state;
            }
            // The end states saturate rather than leaving the table.
            trans1[126] = 126;
            trans0[0] = 0;
        }

        /// <summary>
        /// Starts at the even state unless the indexed constructor picks another.
        /// </summary>
        int internalState = 63;
        #region IBinaryStats Members

        public uint P0
        {
            get { return (uint)p0[internalState]; }
        }

        public uint P1
        {
            get { return (uint)p1[internalState]; }
        }

        public void UpdateBit(System.Boolean val)
        {
            if (val)
            {
                internalState = trans1[internalState];
            }
            else
            {
                internalState = trans0[internalState];
            }
        }


        public void UpdateValue(Int32 val)
        {
            return;
        }
        #endregion
        /// <summary>
        /// Picks the start state from the low count bits of index. With count 3 and index 5, one
        /// zero gives b0 = 2·1024/5 = 409, and it starts at the first state whose P0 is not above
        /// b0.
        /// </summary>
        public QuantizedStats(int index,int count)
        {
            int b0=1;
            int b1=1;
            for (int i = 0; i < count; i++)
            {
                if ((index >> i & 1) > 0)
                {
                    b1++;
                }
                else
                {
                    b0++;
                }
            }
            b0 = (b0 * 1024) / (count +2);
            b1 = (b1 * 1024) / (count + 2);
            // P0 falls as the state rises, so the scan stops at the first state with P0 at most
            // b0, or at 126.
            internalState = 0;
            while (((internalState < 126)
                && (b0 < p0[internalState])))
            {
                internalState++;
            }
        }
        public QuantizedStats(){}
    }
    class ValueContextBinaryStats : IBinaryStats
    {
        QuantizedStats[] stats;
        int context = 0;
        int mask;

        public ValueContextBinaryStats(int order)
        {
            // Keeps one machine per value of the low order bits, so order 3 gives 8.
            int number = 1 << (order);
            mask = (number - 1);
            stats = new QuantizedStats[number];
            for (int i = 0; i < number; i++)
            {
                stats[i] = new QuantizedStats();
            }
        }

        #region IBinaryStats Members

        public uint P0
        {
            get { return stats[context].P0; }
        }

        public uint P1
        {
            get { return stats[context].P1; }
        }

        public void UpdateBit(System.Boolean val)
        {
            stats[context].UpdateBit(val);
        }

        public void UpdateValue(Int32 val)
        {
            // The value picks the machine directly, so it must lie in 0 to 2^order − 1.
            context = val;
        }
        #endregion
    }
    class ContextBinaryStats : IBinaryStats
    {
        QuantizedStats[] stats;
        int context = 0;
        int mask;

        public ContextBinaryStats(int order)
        {
            int number = 1 << (order);
            mask = (number - 1);
            stats = new QuantizedStats[number];
            for (int i = 0; i < number; i++)
            {
                stats[i] = new QuantizedStats();
            }
        }

        #region IBinaryStats Members

        public uint P0
        {
            get { return stats[context].P0; }
        }

        public uint P1
        {
            get { return stats[context].P1; }
        }

        public void UpdateBit(System.Boolean val)
        {
            stats[context].UpdateBit(val);
            // Shifts the bit just coded into the context and keeps only the last order bits. With
            // order 2, context 3 and a zero bit, this gives 6 & 3 = 2.
            context = context * 2;
            if (val)
            {
                context += 1;
            }
            context = context & mask;
        }
        #endregion

        #region IBinaryStats Members


        public void UpdateValue(Int32 val){}
        #endregion
    }
    class BinaryStats:IBinaryStats
    {
        /// <summary>
        /// Counts start at 1 so that neither bit ever has zero weight.
        /// </summary>
        private uint p0 = 1;
        private uint p1 = 1;

        public uint P0{
            get{return p0;}
            set{p0 = value;}
        }
        public uint P1
        {
            get { return p1; }
            set { p1 = value; }
        }
        public BinaryStats(){}

        public void UpdateBit(System.Boolean val)
        {
            if (val)
            {
                p1++;
            }
            else
            {
                p0++;
            }
        }
        public void UpdateValue(int val){}

        public bool getBit(int target)
        {
            // Maps a target in [0, P0 + P1) to a bit, where anything below P0 is a 0.
            if (target < p0){
                return false;
            }
            return true;
        }
    }
}
