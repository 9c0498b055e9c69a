// Stand-in for the online API gateway: its remote methods are answered in this process; nothing leaves the machine.
using System;
using System.Collections.Generic;

namespace Amazon.APIGateway
{
    public class ApiGatewayResponse
    {
        public ApiGatewayResponse(int statusCode, string body)
        {
            StatusCode = statusCode;
            Body = body;
        }

        public int StatusCode { get; private set; }

        public string Body { get; private set; }
    }

    public static class LocalApiGateway
    {
        private static readonly Dictionary<string, Func<string, string, ApiGatewayResponse>> methods =
            new Dictionary<string, Func<string, string, ApiGatewayResponse>> { { "coderedeem", CodeRedeemServer.Answer } };

        public static bool Reachable { get; set; } = true;

        public static int CallCount { get; private set; }

        public static void Reset()
        {
            Reachable = true;
            CallCount = 0;
            CodeRedeemServer.Reset();
        }

        public static void Invoke(string rootUri, string method, string identityId, string body, Action<ApiGatewayResponse> callback)
        {
            CallCount++;
            if (!Reachable)
            {
                callback(new ApiGatewayResponse(0, "unreachable"));
                return;
            }
            if (string.IsNullOrEmpty(identityId))
            {
                callback(new ApiGatewayResponse(403, "missing identity"));
                return;
            }
            Func<string, string, ApiGatewayResponse> handler;
            if (!methods.TryGetValue(method, out handler))
            {
                callback(new ApiGatewayResponse(404, "no method " + method));
                return;
            }
            callback(handler(identityId, body));
        }
    }
}
