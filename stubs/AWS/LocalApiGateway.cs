// Stand-in for the online API gateway: its remote methods are answered in this process, on the next frame as a server answers after the call; nothing leaves the machine.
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
            Action answer = null;
            answer = () =>
            {
                UnityEngine.Engine.FrameStarted -= answer;
                callback(Answer(method, identityId, body));
            };
            UnityEngine.Engine.FrameStarted += answer;
        }

        private static ApiGatewayResponse Answer(string method, string identityId, string body)
        {
            if (!Reachable)
            {
                return new ApiGatewayResponse(0, "unreachable");
            }
            if (string.IsNullOrEmpty(identityId))
            {
                return new ApiGatewayResponse(403, "missing identity");
            }
            Func<string, string, ApiGatewayResponse> handler;
            if (!methods.TryGetValue(method, out handler))
            {
                return new ApiGatewayResponse(404, "no method " + method);
            }
            return handler(identityId, body);
        }
    }
}
