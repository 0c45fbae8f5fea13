/*
 * A plain holder of string and integer properties with public getters and setters and no behavior.
 */
namespace CompressImg
{
    public class Check
    {
        public string token { get; set; }
        public string nickname { get; set; }
        public int vip { get; set; }
        public string vipstr { get; set; }
        public string vip_end_time { get; set; }
        public string tip { get; set; }
        public int status { get; set; }
    }
}
