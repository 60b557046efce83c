// Stand-in for AWSSDK.IdentityManagement (not served here): the GetUser reply, as the callers read it.
using Amazon.Runtime;

namespace Amazon.IdentityManagement.Model
{
    public class GetUserResponse : AmazonWebServiceResponse
    {
        public User User { get; set; }
    }

    public class User
    {
        public string UserName { get; set; }
    }
}
