using System;
using System.IO;

namespace STLCompress
{
    /// <summary>
    /// Adaptive binary arithmetic (range) coder of the mesh codec. Every value is split into bits,
    /// and each bit is coded with the probability of its own model from QuantizedStats.cs.
    /// A coded segment is the value count and the byte length (two ints) followed by the coded
    /// bytes, so a reader stops exactly at its end.
    /// </summary>
    public class ArithCoder
    {
        private const int ProbBits = 12;
        private const uint Top = 1 << 24;

        private Stream stream;

        // encoder state
        private MemoryStream output;
        private ulong low;
        private uint range;
        private byte cache;
        private long cacheSize;

        // decoder state
        private byte[] input;
        private int inputPos;
        private uint code;

        /// <summary>
        /// The stream is only kept here; it is read or written by the Encode and Decode calls.
        /// </summary>
        public ArithCoder(Stream stream)
        {
            this.stream = stream;
        }

        #region CLERS symbols
        /// <summary>
        /// Codes the first count symbols (0..4) of data: one bit tells C from the rest, two more
        /// bits give the other symbol; every bit's model is chosen by the previous symbol.
        /// </summary>
        public void EncodeUnsigned(int[] data, int count)
        {
            IBinaryStats[] models = ClersModels();
            StartEncoding();
            int previous = 0;
            for (int i = 0; i < count; i++)
            {
                int s = data[i];
                EncodeBit(models[0], previous, s != 0);
                if (s != 0)
                {
                    EncodeBit(models[1], previous, ((s - 1) & 2) != 0);
                    EncodeBit(models[2 + ((s - 1) >> 1)], previous, ((s - 1) & 1) != 0);
                }
                previous = s;
            }
            FinishEncoding(count);
        }

        /// <summary>
        /// Reads one segment written by EncodeUnsigned and returns its symbols.
        /// </summary>
        public int[] DecodeUnsigned()
        {
            IBinaryStats[] models = ClersModels();
            int[] data = new int[StartDecoding()];
            int previous = 0;
            for (int i = 0; i < data.Length; i++)
            {
                int s = 0;
                if (DecodeBit(models[0], previous))
                {
                    int high = DecodeBit(models[1], previous) ? 1 : 0;
                    int lowBit = DecodeBit(models[2 + high], previous) ? 1 : 0;
                    s = 1 + 2 * high + lowBit;
                }
                data[i] = s;
                previous = s;
            }
            return data;
        }

        private static IBinaryStats[] ClersModels()
        {
            IBinaryStats[] models = new IBinaryStats[4];
            for (int i = 0; i < models.Length; i++)
                models[i] = new ValueContextBinaryStats(3);
            return models;
        }
        #endregion CLERS symbols

        #region Signed values
        /// <summary>
        /// Models of signed values: a zero flag (in the context of the last two flags), the sign,
        /// the bit length in unary and the bits below the leading one.
        /// </summary>
        private class SignedModels
        {
            public IBinaryStats zero = new ContextBinaryStats(2);
            public IBinaryStats sign = new BinaryStats();
            public IBinaryStats[] length = new IBinaryStats[33];
            public IBinaryStats[,] bits = new IBinaryStats[33, 33];

            public SignedModels()
            {
                for (int i = 0; i < length.Length; i++)
                {
                    length[i] = new QuantizedStats();
                    for (int j = 0; j < 33; j++)
                        bits[i, j] = new QuantizedStats();
                }
            }
        }

        /// <summary>
        /// Codes signed ints into target as one segment.
        /// </summary>
        public static void encode(int[] data, Stream target)
        {
            ArithCoder coder = new ArithCoder(target);
            SignedModels m = new SignedModels();
            coder.StartEncoding();
            foreach (int v in data)
            {
                coder.EncodeBit(m.zero, 0, v != 0);
                if (v == 0)
                    continue;
                coder.EncodeBit(m.sign, 0, v < 0);
                long magnitude = Math.Abs((long)v);
                int length = 0;
                while ((magnitude >> (length + 1)) != 0)
                    length++;
                for (int i = 0; i < length; i++)
                    coder.EncodeBit(m.length[i], 0, true);
                coder.EncodeBit(m.length[length], 0, false);
                for (int i = length - 1; i >= 0; i--)
                    coder.EncodeBit(m.bits[length, i], 0, ((magnitude >> i) & 1) != 0);
            }
            coder.FinishEncoding(data.Length);
        }

        /// <summary>
        /// Reads one segment written by encode and leaves source at its end.
        /// </summary>
        public static int[] decode(Stream source)
        {
            ArithCoder coder = new ArithCoder(source);
            SignedModels m = new SignedModels();
            int[] data = new int[coder.StartDecoding()];
            for (int k = 0; k < data.Length; k++)
            {
                if (!coder.DecodeBit(m.zero, 0))
                    continue;
                bool negative = coder.DecodeBit(m.sign, 0);
                int length = 0;
                while (length < 32 && coder.DecodeBit(m.length[length], 0))
                    length++;
                long magnitude = 1;
                for (int i = length - 1; i >= 0; i--)
                    magnitude = (magnitude << 1) | (coder.DecodeBit(m.bits[length, i], 0) ? 1L : 0L);
                data[k] = (int)(negative ? -magnitude : magnitude);
            }
            return data;
        }
        #endregion Signed values

        #region Range coding
        private void StartEncoding()
        {
            output = new MemoryStream();
            low = 0;
            range = 0xFFFFFFFF;
            cache = 0;
            cacheSize = 1;
        }

        private void FinishEncoding(int count)
        {
            for (int i = 0; i < 5; i++)
                ShiftLow();
            BinaryWriter bw = new BinaryWriter(stream);
            bw.Write(count);
            bw.Write((int)output.Length);
            bw.Write(output.GetBuffer(), 0, (int)output.Length);
            bw.Flush();
        }

        private int StartDecoding()
        {
            byte[] header = ReadExactly(8);
            int count = BitConverter.ToInt32(header, 0);
            int length = BitConverter.ToInt32(header, 4);
            if (count < 0 || length < 0)
                throw new InvalidDataException("Coded segment length out of range.");
            input = ReadExactly(length);
            inputPos = 0;
            range = 0xFFFFFFFF;
            code = 0;
            for (int i = 0; i < 5; i++)
                code = (code << 8) | NextByte();
            return count;
        }

        private byte[] ReadExactly(int length)
        {
            byte[] buffer = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = stream.Read(buffer, read, length - read);
                if (n <= 0)
                    throw new EndOfStreamException("Coded segment is cut short.");
                read += n;
            }
            return buffer;
        }

        private uint NextByte()
        {
            return inputPos < input.Length ? input[inputPos++] : 0u;
        }

        /// <summary>
        /// Probability of a zero bit in 1/4096, taken from the model in context.
        /// </summary>
        private static uint Probability(IBinaryStats model, int context)
        {
            model.UpdateValue(context);
            ulong total = (ulong)model.P0 + model.P1;
            ulong p = ((ulong)model.P0 << ProbBits) / total;
            return (uint)Math.Min(Math.Max(p, 1UL), (1UL << ProbBits) - 1);
        }

        private void EncodeBit(IBinaryStats model, int context, bool bit)
        {
            uint bound = (range >> ProbBits) * Probability(model, context);
            if (!bit)
            {
                range = bound;
            }
            else
            {
                low += bound;
                range -= bound;
            }
            model.UpdateBit(bit);
            while (range < Top)
            {
                range <<= 8;
                ShiftLow();
            }
        }

        private bool DecodeBit(IBinaryStats model, int context)
        {
            uint bound = (range >> ProbBits) * Probability(model, context);
            bool bit;
            if (code < bound)
            {
                range = bound;
                bit = false;
            }
            else
            {
                code -= bound;
                range -= bound;
                bit = true;
            }
            model.UpdateBit(bit);
            while (range < Top)
            {
                range <<= 8;
                code = (code << 8) | NextByte();
            }
            return bit;
        }

        /// <summary>
        /// Moves the top byte of low to the output, carrying into the bytes held back.
        /// </summary>
        private void ShiftLow()
        {
            if ((uint)low < 0xFF000000u || (low >> 32) != 0)
            {
                byte carry = (byte)(low >> 32);
                byte temp = cache;
                do
                {
                    output.WriteByte((byte)(temp + carry));
                    temp = 0xFF;
                }
                while (--cacheSize != 0);
                cache = (byte)(low >> 24);
            }
            cacheSize++;
            low = (low & 0x00FFFFFF) << 8;
        }
        #endregion Range coding
    }
}
