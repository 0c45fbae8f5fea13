/*
 * Decodes one compressed mesh file named on the command line and writes it out as an OBJ mesh. The
 * acos table is loaded first, then the Edgebreaker decoder runs with Freelence prediction, and its
 * Result is passed to the OBJ saver.
 */
namespace STLCompress
{
    using System;

    internal class Program
    {
        public Program()
        {
        }

        private static void Main(string[] args)
        {
            Console.WriteLine("Decoder utility, implements Novak,P., Berger,K.: Exploiting connectivity to improve the tangential part of geometry prediction, IEEE Transactions on Visualization and Computer Graphics,Vol. 19(9), pp. 1467-1475, 2013.");
            // With no argument, only the usage text is printed and nothing is decoded or written.
            if(args.Length < 1)
            {
                Console.WriteLine("Usage: decompress <filename>");
                Console.WriteLine("Example: decompress mesh.obj.dat");
            }
            else
            {
                Console.WriteLine("Decoding...");
                AcosHelper.loadTable();
                MeshDecompressorEdgebreaker edgebreaker = new MeshDecompressorEdgebreaker {
                    PredictionFlavour = MeshDecompressorEdgebreaker.predictionFlavour.Freelence,
                    FileName = args[0]
                };
                edgebreaker.Execute();
                Console.WriteLine("Saving result...");
                // The output name is fixed, so every run writes mesh.obj in the working directory,
                // whatever the input file is called.
                ObjSaver saver = new ObjSaver {
                    FileName = "mesh.obj"
                };
                saver.Execute(edgebreaker.Result);
            }
        }
    }
}
