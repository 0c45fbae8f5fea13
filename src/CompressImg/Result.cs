/*
 * Plain data holder with three settable properties: status, tip and token.
 */
namespace CompressImg
{
    public class Result
    {
        //请求类型
        public int status { get; set; }

        //提示文字
        public string tip { get; set; }

        //长期有效token，用于换取id_token
        public string token { get; set; }
    }

}
