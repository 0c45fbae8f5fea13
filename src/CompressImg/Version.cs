/*
 * Holds version data as settable properties: a code and a name, info text, a url, and the integers
 * must and status.
 */
namespace CompressImg
{
    public class Version
    {
        public int VersionCode { get; set; }

        public string VersionName { get; set; }
        public string info { get; set; }

        public string url { get; set; }

        public int must { get; set; }

        public int status { get; set; }
        public Version()
        {
        }
    }
}
