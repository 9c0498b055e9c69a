// Stand-in for AWS Cognito identity sign-in: it signs in on this machine and hands out a local identity id per pool.
using System;
using System.Collections.Generic;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials
    {
        private static readonly Dictionary<string, string> identities = new Dictionary<string, string>();

        public CognitoAWSCredentials(string identityPoolId, string regionSystemName)
        {
            IdentityPoolId = identityPoolId;
            RegionSystemName = regionSystemName;
        }

        public string IdentityPoolId { get; private set; }

        public string RegionSystemName { get; private set; }

        public void GetIdentityIdAsync(Action<string, Exception> callback)
        {
            if (string.IsNullOrEmpty(IdentityPoolId) || string.IsNullOrEmpty(RegionSystemName))
            {
                callback(null, new InvalidOperationException("Cognito needs an identity pool and a region"));
                return;
            }
            string key = RegionSystemName + ":" + IdentityPoolId;
            string identity;
            if (!identities.TryGetValue(key, out identity))
            {
                identity = RegionSystemName + ":" + Guid.NewGuid().ToString("D");
                identities[key] = identity;
            }
            callback(identity, null);
        }
    }
}
