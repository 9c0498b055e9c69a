// Stand-in for the studio's code-redeem server behind the API gateway: a small table of codes and their rewards.
using System.Collections.Generic;
using System.Text.Json;

namespace Amazon.APIGateway
{
    public static class CodeRedeemServer
    {
        public class Code
        {
            public string Reward;
            public string CodeType;
            public string ProductSku;
            public int UsesLeft;
            public HashSet<string> UsedBy = new HashSet<string>();
        }

        public static Dictionary<string, Code> Codes { get; } = new Dictionary<string, Code>();

        static CodeRedeemServer()
        {
            Reset();
        }

        public static void Reset()
        {
            Codes.Clear();
            Add("WELCOME2017", "crystal-crystal_common", "MultiUse", 1000);
            Add("HEROSTAR3", "character-3-hero_red", "SingleUse", 1);
            Add("LAUNCHPACK", "crystal-crystal_common", "Purchase", 1, "com.dalrara.renroria.iap.starterpack");
        }

        public static void Add(string code, string reward, string codeType, int uses, string productSku = "")
        {
            Codes[code] = new Code { Reward = reward, CodeType = codeType, UsesLeft = uses, ProductSku = productSku };
        }

        public static ApiGatewayResponse Answer(string identityId, string body)
        {
            string game;
            string requested;
            try
            {
                using (JsonDocument request = JsonDocument.Parse(body))
                {
                    game = request.RootElement.GetProperty("game").GetString();
                    requested = request.RootElement.GetProperty("code").GetString();
                }
            }
            catch (JsonException)
            {
                return new ApiGatewayResponse(400, "bad request");
            }
            catch (KeyNotFoundException)
            {
                return new ApiGatewayResponse(400, "bad request");
            }

            Code code;
            string state;
            if (game != "mmm" || requested == null || !Codes.TryGetValue(requested, out code))
            {
                code = null;
                state = "invalid";
            }
            else if (code.UsedBy.Contains(identityId) || code.UsesLeft <= 0)
            {
                state = "used";
            }
            else
            {
                code.UsesLeft--;
                code.UsedBy.Add(identityId);
                state = "valid";
            }
            var answer = new Dictionary<string, string>
            {
                { "state", state },
                { "reward", state == "valid" ? code.Reward : "" },
                { "codeType", code != null ? code.CodeType : "" },
                { "sku", code != null ? code.ProductSku : "" }
            };
            return new ApiGatewayResponse(200, JsonSerializer.Serialize(answer));
        }
    }
}
