/*
 * Command-line entry point: loads a mesh file, choosing the OBJ loader by file extension, and
 * calls RemoveComplexVertices and swapComponentFirstTriangles on the mesh. It then parses delta
 * and runs the Edgebreaker compressor with automatic settings.
 */
using System;
using System.Text;

namespace STLCompress
{
    class Program
    {
		static void Main(string[] args)
        {
			Console.WriteLine("Encoder utility, implements Novak,J., Berger,K.: Exploiting connectivity to improve the tangential part of geometry prediction, IEEE Transactions on Visualization and Computer Graphics,Vol. 19(9), pp. 1467-1475, 2013.");
			
			// Both the file name and delta are required; with fewer than two arguments only the
			// usage text is printed.
			if (args.Length < 2)
			{
				Console.WriteLine("Usage: compress <filename> <delta>");
				Console.WriteLine("Example: compress mesh.obj 0.001");
				return;
			} // Usage output

			Console.WriteLine("Loading {0}...", args[0]);

			AcosHelper.loadTable();

			TriangleMesh mesh = null;
            // check file type and call appropriate loader
			if (args[0].EndsWith("obj") || args[0].EndsWith("OBJ"))
			{
				var loader = new ObjLoader();
				mesh = loader.Execute(args[0]);
			}
			else
			{
				var loader = new MeshLoader();
				loader.FileName = args[0];
				loader.Execute();
				mesh = loader.Mesh;
			}

			mesh.RemoveComplexVertices();

			mesh.swapComponentFirstTriangles();

			double delta = 0.001;
			// A fixed "." separator makes "0.001" parse the same on any machine culture.
			System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
			nfi.NumberDecimalSeparator = ".";
			if (args.Length > 1)
			{
				delta = double.Parse(args[1], nfi);
			}

			Console.WriteLine("Encoding...");
			var compressor = new MeshCompressorEdgebreaker();
			compressor.PredictionFlavour = MeshCompressorEdgebreaker.predictionFlavour.Freelence;

			compressor.AutoPQ = true;
			compressor.Delta = delta;
			compressor.Input = mesh;
			// The output path appends ".bin" to the full input name, e.g. mesh.obj becomes
			// mesh.obj.bin.
			compressor.OutFileName = args[0] + ".bin";
			compressor.Execute();


        }
    }
}
