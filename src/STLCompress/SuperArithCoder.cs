/*
 * Compresses an int array by trying every combination of four ArithCoder settings and keeping the
 * one with the shortest output. It writes those settings as a one-int header ahead of the real
 * encoding. Decode reads the header back and rebuilds a matching coder.
 */
using System.IO;

namespace STLCompress
{
    public class SuperArithCoder
    {
        public static void Encode(int[] data, Stream target)
        {
            int[] h = new int[4];
            int min = int.MaxValue;
            for (int rBits = 1; rBits < 20; rBits++)
            {
                for (int sBits = 1; sBits < 10; sBits++)
                {
                    for (int cWidth = 1; cWidth < 20; cWidth++)
                    {
                        for (int hiPrec = 0; hiPrec < 4; hiPrec++)
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                ArithCoder ac = new ArithCoder(ms, rBits, sBits, cWidth, hiPrec);
                                ac.Encode(data);
                                // Strict less-than keeps the earliest setting on ties, across
                                // 19·9·19·4 = 12996 trial encodings.
                                if (ms.Position < min)
                                {
                                    min = (int)ms.Position;
                                    h[0] = rBits;
                                    h[1] = sBits;
                                    h[2] = cWidth;
                                    h[3] = hiPrec;
                                }
                            }
                        }
                    }
                }
            }
            // Each setting is below 100, so decimal pairs can pack them: 5, 3, 12, 2 gives
            // 2120305.
            int hyperParam = h[0] + 100 * h[1] + 10000 * h[2] + 1000000 * h[3];
            BinaryWriter bw = new BinaryWriter(target);
            bw.Write(hyperParam);
            // The coder writes after the header on the same stream, which is the order in which
            // Decode reads them.
            ArithCoder ac2 = new ArithCoder(target, h[0], h[1], h[2], h[3]);
            ac2.Encode(data);
        }

        public static int[] Decode(Stream source)
        {
            BinaryReader br = new BinaryReader(source);
            int hyperParam = br.ReadInt32();
            // Unpacks in the same order, so 2120305 gives 5, 3, 12 and 2.
            int rBits = hyperParam % 100;
            int sBits = (hyperParam / 100) % 100;
            int cWidth = (hyperParam / 10000) % 100;
            int hiPrec = hyperParam / 1000000;
            ArithCoder ac2 = new ArithCoder(source, rBits, sBits, cWidth, hiPrec);
            return ac2.Decode();
        }
    }
}
