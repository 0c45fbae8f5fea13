/*
 * Carries a user name and a password as settable string properties.
 */
namespace CompressImg
{
    public class UserPost
    {
        public string username { get; set; }
        public string password { get; set; }
        public UserPost()
        {
        }
    }
}
