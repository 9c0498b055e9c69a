// Stand-in for the Google Mobile Ads SDK: an ad loads and shows at once and reports its reward; a test can make loads fail.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class Reward
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }

    public static class MobileAds
    {
        public static readonly HashSet<string> FailingAdUnits = new HashSet<string>();

        public static bool NoFill { get; set; }

        public static Reward Reward { get; set; } = new Reward { Type = "coins", Amount = 1 };

        public static void Reset()
        {
            FailingAdUnits.Clear();
            NoFill = false;
            Reward = new Reward { Type = "coins", Amount = 1 };
        }

        internal static bool Fills(string adUnitId)
        {
            return !NoFill && !string.IsNullOrEmpty(adUnitId) && !FailingAdUnits.Contains(adUnitId);
        }
    }

    public class RewardedAd
    {
        private readonly bool rewarded;

        public RewardedAd(string adUnitId) : this(adUnitId, true)
        {
        }

        protected RewardedAd(string adUnitId, bool rewarded)
        {
            AdUnitId = adUnitId;
            this.rewarded = rewarded;
        }

        public event Action OnAdLoaded;
        public event Action<string> OnAdFailedToLoad;
        public event Action<Reward> OnUserEarnedReward;
        public event Action OnAdClosed;

        public string AdUnitId { get; private set; }

        public bool IsLoaded { get; private set; }

        public void LoadAd()
        {
            if (MobileAds.Fills(AdUnitId))
            {
                IsLoaded = true;
                OnAdLoaded?.Invoke();
            }
            else
            {
                IsLoaded = false;
                OnAdFailedToLoad?.Invoke("No fill for ad unit '" + AdUnitId + "'");
            }
        }

        public void Show()
        {
            if (!IsLoaded)
            {
                return;
            }
            IsLoaded = false;
            if (rewarded)
            {
                OnUserEarnedReward?.Invoke(new Reward { Type = MobileAds.Reward.Type, Amount = MobileAds.Reward.Amount });
            }
            OnAdClosed?.Invoke();
        }
    }

    public class InterstitialAd : RewardedAd
    {
        public InterstitialAd(string adUnitId) : base(adUnitId, false)
        {
        }
    }
}
