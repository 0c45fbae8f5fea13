/*
 * Holds a single token string in a settable property.
 */
namespace CompressImg
{
    public class Token
    {
        public string token { get; set; }
        public Token()
        {
        }
    }
}
