using System;
using System.Collections.Generic;
using System.Text.Json;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;

namespace SwitchBlade.Online
{
	public enum CodeRedeemState
	{
		Invalid,
		ValidAndAvailable,
		AlreadyUsedRemotely,
		AlreadyUsedByLocalPlayer
	}

	public enum CodeRedeemType
	{
		Unknown,
		SingleUse,
		MultiUse,
		Purchase
	}

	public interface ILocallyUsedCodesProvider
	{
		bool IsCodeUsed(string code);

		void MarkCodeUsed(string code);
	}

	public class CodeRedeemValidateResult
	{
		public CodeRedeemValidateResult(string code, CodeRedeemState state)
		{
			Code = code;
			State = state;
			RewardItem = string.Empty;
			ProductSKU = string.Empty;
			RewardGrantedPromise = new Deferred();
		}

		public string Code { get; private set; }
		public CodeRedeemState State { get; private set; }
		public CodeRedeemType CodeType { get; set; }
		public string RewardItem { get; set; }
		public string ProductSKU { get; set; }
		public Deferred RewardGrantedPromise { get; private set; }
	}

	public class CodeRedeem
	{
		private const string LegalCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

		private readonly IRemoteMethod remoteMethod;
		private readonly string gameId;
		private readonly ILocallyUsedCodesProvider locallyUsedCodes;
		private readonly ObservableStruct<bool> busy = new ObservableStruct<bool>(false);

		public CodeRedeem(IRemoteMethod remoteMethod, string gameId, ILocallyUsedCodesProvider locallyUsedCodes)
		{
			this.remoteMethod = remoteMethod;
			this.gameId = gameId;
			this.locallyUsedCodes = locallyUsedCodes;
		}

		public bool IsBusy
		{
			get { return busy.Current; }
		}

		public IObservableValue<bool> BusyObservable
		{
			get { return busy; }
		}

		public bool CodeContainsIllegalCharacters(string code)
		{
			if (string.IsNullOrEmpty(code))
			{
				return true;
			}
			foreach (char c in code)
			{
				if (LegalCharacters.IndexOf(c) < 0)
				{
					return true;
				}
			}
			return false;
		}

		public IPromise<CodeRedeemValidateResult> RedeemCode(string code)
		{
			var deferred = new Deferred<CodeRedeemValidateResult>();
			if (CodeContainsIllegalCharacters(code))
			{
				deferred.Reject(new ArgumentException("The code holds illegal characters: " + code));
				return deferred;
			}
			if (IsBusy)
			{
				deferred.Reject(new InvalidOperationException("A code is already being redeemed"));
				return deferred;
			}

			busy.UpdateValue(true);
			string payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "game", gameId }, { "code", code } });
			remoteMethod.Invoke(payload)
				.Always(() => busy.UpdateValue(false))
				.Done(body =>
				{
					if (locallyUsedCodes.IsCodeUsed(code))
					{
						deferred.Resolve(new CodeRedeemValidateResult(code, CodeRedeemState.AlreadyUsedByLocalPlayer));
						return;
					}
					CodeRedeemValidateResult result;
					try
					{
						result = ParseAnswer(code, body);
					}
					catch (Exception e)
					{
						deferred.Reject(e);
						return;
					}
					if (result.State == CodeRedeemState.ValidAndAvailable)
					{
						result.RewardGrantedPromise.Done(() => locallyUsedCodes.MarkCodeUsed(code));
					}
					deferred.Resolve(result);
				})
				.Fail(error => deferred.Reject(error));
			return deferred;
		}

		private static CodeRedeemValidateResult ParseAnswer(string code, string body)
		{
			using (JsonDocument answer = JsonDocument.Parse(body))
			{
				JsonElement root = answer.RootElement;
				CodeRedeemState state;
				switch (root.GetProperty("state").GetString())
				{
					case "valid":
						state = CodeRedeemState.ValidAndAvailable;
						break;
					case "used":
						state = CodeRedeemState.AlreadyUsedRemotely;
						break;
					case "invalid":
						state = CodeRedeemState.Invalid;
						break;
					default:
						throw new FormatException("Unknown code redeem state in " + body);
				}
				var result = new CodeRedeemValidateResult(code, state);
				JsonElement value;
				if (root.TryGetProperty("reward", out value))
				{
					result.RewardItem = value.GetString() ?? string.Empty;
				}
				if (root.TryGetProperty("sku", out value))
				{
					result.ProductSKU = value.GetString() ?? string.Empty;
				}
				CodeRedeemType codeType;
				if (root.TryGetProperty("codeType", out value) && Enum.TryParse(value.GetString(), out codeType))
				{
					result.CodeType = codeType;
				}
				return result;
			}
		}
	}
}
