// Stand-in for AWSSDK.IdentityManagement (not served here): GetUserAsync checks the keys with STS GetCallerIdentity and names the user from its ARN.
using System;
using System.Threading;
using System.Threading.Tasks;
using Amazon.IdentityManagement.Model;
using Amazon.SecurityToken;
using Amazon.SecurityToken.Model;

namespace Amazon.IdentityManagement
{
    /// <summary>Asks AWS who the given keys belong to; a wrong key or secret throws.</summary>
    public class AmazonIdentityManagementServiceClient : IDisposable
    {
        private readonly AmazonSecurityTokenServiceClient _sts;

        public AmazonIdentityManagementServiceClient(string awsAccessKeyId, string awsSecretAccessKey, RegionEndpoint region)
        {
            _sts = new AmazonSecurityTokenServiceClient(awsAccessKeyId, awsSecretAccessKey, region);
        }

        public async Task<GetUserResponse> GetUserAsync(CancellationToken cancellationToken = default)
        {
            var identity = await _sts.GetCallerIdentityAsync(new GetCallerIdentityRequest(), cancellationToken).ConfigureAwait(false);
            // arn:aws:iam::<account>:user/<path/>name, or arn:aws:iam::<account>:root
            var resource = identity.Arn.Substring(identity.Arn.LastIndexOf(':') + 1);
            return new GetUserResponse
            {
                HttpStatusCode = identity.HttpStatusCode,
                User = new User { UserName = resource.Substring(resource.LastIndexOf('/') + 1) }
            };
        }

        public void Dispose()
        {
            _sts.Dispose();
        }
    }
}
