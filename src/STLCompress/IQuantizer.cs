/*
 * Declares a quantizer that maps doubles to ints and back and saves or loads its state on a
 * stream, plus bit statistics with two counts.
 */
using System.IO;

namespace STLCompress
{
    public interface IQuantizer
    {
        void Serialize(Stream s);
        void Deserialize(Stream s);
        int Quantize(double v);
        double Restore(int q);
    }
    internal interface IBinaryStats
    {
        uint P0 { get; }
        uint P1 { get; }
        void UpdateBit(bool val);
        void UpdateValue(int val);

    }
}
