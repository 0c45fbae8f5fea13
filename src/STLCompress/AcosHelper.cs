/*
 * Approximates arccosine by lookup in a 10000-entry table of Math.Acos sampled evenly over [0, 1].
 * makeTable computes the table and saves it to acos.bin, plus acos.txt as text, and loadTable
 * reads acos.bin back. One of them must run before acos, which reads the shared static table.
 */
using System;
using System.IO;

namespace STLCompress
{
    public class AcosHelper
    {
        private static double[] table;
        public static void makeTable()
        {

            BinaryWriter bw = new BinaryWriter(new FileStream("acos.bin",FileMode.Create));
            StreamWriter sw = new StreamWriter("acos.txt");
            table = new double[10000];
            for (int i = 0; i < table.Length; i++)
            {
                double d = ((double)i)/9999.0;
                table[i] = Math.Acos(d);
                bw.Write(table[i]);
                sw.WriteLine(table[i].ToString("G17"));
            }
            bw.Close();
            sw.Close();
        }

        public static void loadTable()
        {
            BinaryReader br = new BinaryReader(new FileStream("acos.bin", FileMode.Open));
            table = new double[10000];
            for (int i = 0; i < table.Length; i++)
            {
                table[i] = br.ReadDouble();
            }
            br.Close();
        }

        public static double acos(double arg)
        {
            if (arg > 0)
            {
                // Truncates toward the lower sample, so 0.5 gives index 4999.
                int i = (int)(arg * 9999);
                return table[i];
            }
            else
            {
                // Zero also lands here and gives π − acos(0) = π/2; negatives use acos(−x) = π −
                // acos(x).
                int i = (int)(-arg * 9999);
                return Math.PI - table[i];
            }
        }
    }
}
