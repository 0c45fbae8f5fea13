using System;
using System.Xml;
using System.IO;

namespace STLCompress {
	public class MeshLoader	{

		/// <summary>
		/// Name of the input stl possibly in a path
		/// </summary>
		/// <returns>
		/// Get name of the file path
		/// </returns>
		public string FileName {

			get { return nameOfFile; }

			set {

				// Invalid names are only reported; the value is still stored.
				if (!File.Exists(value))
					Console.WriteLine("Invalid file name!");

				byte type;
				// Type is taken from the extension only, case-insensitively.
				if ((type = tellFileType(value.ToLower())) == 0)
					Console.WriteLine("Unknown file format!");

				nameOfFile = value;
				typeOfFile = type;

				newFileSelected = true;
			}
		}
		internal byte typeOfFile;
		internal string nameOfFile;


		internal bool newFileSelected = true;
		private DataSet dataSet;
		private TriangleMesh mesh;

		public TriangleMesh Mesh {
			get {
				return mesh;
			}
			set {
				mesh = value;
			}
		}
		public void Execute() {
			// load the mesh
			if (newFileSelected && typeOfFile != 0) {
				// Cleared before loading and set again on failure so a later Execute retries.
				newFileSelected = false;

				try {
					// check input
					if (!File.Exists(nameOfFile))
						throw new FileNotFoundException("");

					// load input
					int start = Environment.TickCount;
					dataSet = null;
					ReadFile();
					if (dataSet == null)
						throw new MveException(this, "No reader for this file format.");
					int end = Environment.TickCount;
					Console.WriteLine("File loaded in {0} ms", end - start);
				} catch (MveException) {
					newFileSelected = true;

					// Rethrows unchanged so the original message is kept.
					throw;
				} catch (FileNotFoundException) {
					newFileSelected = true;

					throw new MveException(this, "Input file not found.");
				} catch (Exception) {
					newFileSelected = true;

					throw new MveException(this, "Fatal error in meshLoader - uncaught System exception.");
				}
				// Runs only after a successful read, which has set dataSet.
				mesh = dataSet.GetMesh();
			}
		}

		public void WriteConfig(XmlElement config) {
			XmlElement e = config.OwnerDocument.CreateElement("Output_file");

			e.SetAttribute("path", nameOfFile);
			e.SetAttribute("type", typeOfFile.ToString());

			config.AppendChild(e);
		}

		public void ReadConfig(XmlElement config) {
			XmlNodeList x = config.ChildNodes;

			try {
				// Reads only the first child element; any failure resets to no file and unknown
				// type.
				if ((nameOfFile = x[0].Attributes["path"].Value) == "")
					nameOfFile = null;
				typeOfFile = byte.Parse(x[0].Attributes["type"].Value);
			}
			catch {
				nameOfFile = null;
				typeOfFile = 0;
			}
		}
        private byte tellFileType(string path)
        {
            // Suffixes are compared as given, so callers pass a lower-cased path.
            if (path.EndsWith(".tri"))
                return FileType.TGI;
            if (path.EndsWith(".stl"))
                return FileType.STL;
            if (path.EndsWith(".ply"))
                return FileType.PLY;
            if (path.EndsWith(".cmx"))
                return FileType.CMX;
            if (path.EndsWith(".wrl"))
                return FileType.WRL;

            return FileType.UNKNOWN;
        }

        // -------------------------------------
        // File loader methods
        // -------------------------------------

        /// <summary>
        /// Wrapper method for all other Read*File methods; uses MeshLoader.typeOfFile value and descides which other method to call.
        /// </summary>
        private void ReadFile() {
            // Only STL has a reader; other known types leave dataSet unset.
            switch (typeOfFile) {
                case FileType.TGI:
                    break;
                case FileType.STL:
                    ReadStlFile();
                    break;
                case FileType.PLY:
                    break;
                case FileType.CMX:
                    break;
                case FileType.WRL:
                    break;
            }

        }

        //
        // for STL files
        //

        private void ReadStlFile() {
            /* Detect and act depending on ASCII vs. binary. */
            using (StreamReader fileToRead = new StreamReader(nameOfFile)) {
                // An ASCII STL starts with "solid"; a binary header may begin with it too, but a
                // binary file is 84 bytes long plus 50 for each triangle counted at byte 80.
                string firstline = fileToRead.ReadLine().ToLower();
                Stream file = fileToRead.BaseStream;
                byte[] count = new byte[4];
                file.Position = 80;
                bool binary = file.Length >= 84 && file.Read(count, 0, 4) == 4 && file.Length == 84 + 50L * BitConverter.ToUInt32(count, 0);
                if (firstline.StartsWith("solid") && !binary) {
                    ReadAsciiStlFile();
                } else {
                    ReadBinStlFile();
                }
            }
        }

        private void ReadAsciiStlFile() {
            ReaderStl reader = new ReaderStl();
            dataSet = reader.ReadFile(nameOfFile);
        }

        private void ReadBinStlFile() {
            ReaderBinStl reader = new ReaderBinStl();
            dataSet = reader.ReadFile(nameOfFile);
        }
    }


    /// <summary>
    /// Numeric codes are stored in the configuration, so changing them breaks saved files.
    /// </summary>
    internal class FileType {
		public const byte
			STL = 2,
			TGI = 1,
			PLY = 3,
			CMX = 4,
			WRL = 5,
			UNKNOWN = 0;
	}
}
