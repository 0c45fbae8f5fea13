namespace STLCompress {
    public partial class MeshDecompressorEdgebreaker {
        public enum predictionFlavour { Paralellogram, ValenceAngles, KnownAngles, Freelence };
        // Flavour of the decoder.
        predictionFlavour flavour = predictionFlavour.Paralellogram;
        

        public MeshDecompressorEdgebreaker.predictionFlavour PredictionFlavour {
            get {
                return flavour;
            }
            set {
                flavour = value;
            }
        }
      
        /// <summary>
        /// switch to use error distribution
        /// </summary>
        bool distributeError = true;

        //decompressed triangle mesh
        TriangleMesh result;
        //vertex positions of corrections in a normal frame
        int[] ftdata;
        //vertex positions of corrections in a tangent frame
        int[] data;
        //position of last written value in ftdata
        int ftdatapos;
        //position of last written value in data
        int datapos;


        public bool DistributeError {
            get {
                return distributeError;
            }
            set {
                distributeError = value;
            }
        }

        public TriangleMesh Result {
            get {
                return result;
            }
            set {
                result = value;
            }
        }

        public bool AutoPQ {
            get {
                return autoPQ;
            }
            set {
                autoPQ = value;
            }
        }

        public bool MakeLog {
            get {
                return makeLog;
            }
            set {
                makeLog = value;
            }
        }

        /// <summary>
        /// switch to make log files
        /// </summary>
        bool makeLog = false;

    }
}
