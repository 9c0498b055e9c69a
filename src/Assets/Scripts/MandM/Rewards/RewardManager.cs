/*
 * Turns reward definitions into concrete rewards and then into inventory items. The constructor
 * indexes every character, weapon and crystal base from the scriptable database by reward tag, so
 * a tag list can be resolved to candidate base IDs by intersection. GetRewards adds fixed rewards
 * and a random number of lottery draws to a PendingRewards accumulator. That accumulator keeps
 * growing across calls until CollectRewards moves its contents into the inventory inside a
 * deferred save and swaps in an empty one. Lottery draws read, and when extra info is passed
 * update, the player profile's top-tier drop rate modifier. The preview methods resolve the same
 * tags without changing any state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALRARA;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class RewardManager
{
    // reward map just so we can do intersect on them.. for now
    private Dictionary<CharacterRewardTag, List<string>> _characterRewardMap; 
    private Dictionary<WeaponRewardTag, List<string>> _weaponRewardMap;
    private Dictionary<CrystalRewardTag, List<string>> _crystalRewardMap;

    /// <summary>
    /// Collects the results of every GetRewards call until CollectRewards replaces it with a new
    /// instance, so a reference returned earlier keeps its old contents.
    /// </summary>
    private PendingRewards _pendingRewards;

    /// <summary>
    /// Options for lottery draws. Each character or weapon win below tier 5 adds
    /// DropRateModifierContribution to the profile's modifier, and a tier-5 win resets it only when
    /// WillResetDropRateModifier is true. With the default contribution of 0, lower-tier wins leave
    /// the modifier unchanged.
    /// </summary>
    public class GetRewardsAdditionalInfo
    {
        public float DropRateModifierContribution = 0f;
        public bool WillResetDropRateModifier = true;
    }

    private GameConstantsScriptable _constants;
    private MMMSaveManager _saveManager;
    private PlayerProfileManager _playerProfileManager;

    private Inventory _inventory;
    private RenroRiaScriptableDatabase _scriptableDatabase;

    /// <summary>
    /// Builds the three tag indexes once, from what the database holds at this point; bases added
    /// to the database later are not indexed. A base carrying several tags is listed under each of
    /// them, so a base with tags A and B is found by a lookup on A, on B, or on both.
    /// </summary>
    public RewardManager(Inventory inventory, MMMSaveManager mmmSaveManager, RenroRiaScriptableDatabase scriptableDatabase, GameConstantsScriptable constants, PlayerProfileManager playerProfileManager)
    {
        _inventory = inventory;
        _scriptableDatabase = scriptableDatabase;
        _constants = constants;
        _saveManager = mmmSaveManager;

        _playerProfileManager = playerProfileManager;

        _characterRewardMap = new Dictionary<CharacterRewardTag, List<string>>();
        _weaponRewardMap = new Dictionary<WeaponRewardTag, List<string>>();
        _crystalRewardMap = new Dictionary<CrystalRewardTag, List<string>>();

        _pendingRewards = new PendingRewards();

        foreach (KeyValuePair<string, CharacterBaseScriptable> kvp in _scriptableDatabase.AllCharacterBaseList)
        {
            foreach (CharacterRewardTag rewardTag in kvp.Value.RewardTag)
            {
                // Lists are created on first use, so only tags carried by at least one base get a
                // key; a later lookup of any other tag throws KeyNotFoundException.
                if (!_characterRewardMap.ContainsKey(rewardTag))
                {
                    _characterRewardMap.Add(rewardTag, new List<string>());
                }
                _characterRewardMap[rewardTag].Add(kvp.Value.BaseID);
            }
        }

        foreach (KeyValuePair<string, WeaponBaseScriptable> kvp in _scriptableDatabase.AllWeaponBaseList)
        {
            foreach (WeaponRewardTag rewardTag in kvp.Value.RewardTag)
            {
                if (!_weaponRewardMap.ContainsKey(rewardTag))
                {
                    _weaponRewardMap.Add(rewardTag, new List<string>());
                }
                _weaponRewardMap[rewardTag].Add(kvp.Value.BaseID);
            }
        }

        foreach (KeyValuePair<string, CrystalBaseScriptable> kvp in _scriptableDatabase.AllCrystalBaseList)
        {
            foreach (CrystalRewardTag rewardTag in kvp.Value.RewardTag)
            {
                if (!_crystalRewardMap.ContainsKey(rewardTag))
                {
                    _crystalRewardMap.Add(rewardTag, new List<string>());
                }
                _crystalRewardMap[rewardTag].Add(kvp.Value.BaseID);
            }
        }
    }

    /// <summary>
    /// Groups every base a lottery entry could yield under an integer key, for display. Fixed
    /// rewards are left out, and a null lotteryRewards gives an empty list. Character and weapon
    /// entries are keyed by star tier, so two tier-4 entries share one bucket, and SortedList keeps
    /// the keys in ascending order.
    /// </summary>
    public SortedList<int, List<IUIItemResource>> GetCrystalRewardsLoadout(IFixedRewards fixedRewards, ILotteryRewards lotteryRewards)
    {
        var rewards = new SortedList<int, List<IUIItemResource>>(); 
        // fixed rewards don't matter for this section because they are certain to be won

        // possible rewards shouldn't drop in any order
        if (lotteryRewards != null)
        {
            foreach (var item in lotteryRewards.LotteryCharacterRewards)
            {
                if (!rewards.ContainsKey(item.starTier))
                {
                    rewards.Add(item.starTier, new List<IUIItemResource>());
                }

                var characterInfos = GetVettedCharactersFromTags(item.characterRewardTags);
                foreach (var characterInfo in characterInfos)
                {
                    rewards[item.starTier].Add(_scriptableDatabase.GetCharacterBase(characterInfo));
                }
            }

            foreach (var item in lotteryRewards.LotteryWeaponRewards)
            {
                if (!rewards.ContainsKey(item.starTier))
                {
                    rewards.Add(item.starTier, new List<IUIItemResource>());
                }

                var weaponInfos = GetVettedWeaponsFromTags(item.weaponRewardTags);
                foreach (var weaponInfo in weaponInfos)
                {
                    rewards[item.starTier].Add(_scriptableDatabase.GetWeaponBase(weaponInfo));
                }
            }

            var index = 0;
            foreach (var item in lotteryRewards.LotteryCrystalRewards)
            {
                if (!rewards.ContainsKey(index))
                {
                    rewards.Add(index, new List<IUIItemResource>());
                }

                var crystalInfos = GetVettedCrystalsFromTags(item.crystalRewardTags);
                foreach (var crystalInfo in crystalInfos)
                {
                    rewards[index].Add(_scriptableDatabase.GetCrystalBase(crystalInfo));
                }
            }
        }

        return rewards;
    }

    /// <summary>
    /// Lists each lottery entry with its candidate bases and a display chance, in the order
    /// crystals, characters, weapons. Chances are divided by their sum, but never by less than 1.
    /// Entries of 0.9 and 0.6 (sum 1.5) show as 0.6 and 0.4, while 0.2 and 0.3 (sum 0.5) stay as
    /// they are, leaving 0.5 as the chance of nothing. Inventory fullness and the drop rate
    /// modifier, which change real draws, are not applied, and a null argument throws.
    /// </summary>
    public List<LotteryChanceRewardComp> GetPossibleLotteryChancesAndRewards(ILotteryRewards lotteryRewards)
    {
        float totalPercent = 0.0f;
        foreach (var reward in lotteryRewards.LotteryCharacterRewards)
        {
            totalPercent += reward.PercentChance;
        }

        foreach (var reward in lotteryRewards.LotteryCrystalRewards)
        {
            totalPercent += reward.PercentChance;
        }

        foreach (var reward in lotteryRewards.LotteryWeaponRewards)
        {
            totalPercent += reward.PercentChance;
        }

        totalPercent = Mathf.Max(totalPercent, 1.0f);

        var result = new List<LotteryChanceRewardComp>();

        // crystal rewards first
        foreach (var crystalReward in lotteryRewards.LotteryCrystalRewards)
        {
            List<IUIItemResource> possibleReward = new List<IUIItemResource>();
            var crystalInfoList = GetVettedCrystalsFromTags(crystalReward.crystalRewardTags);
            foreach (var crystalInfo in crystalInfoList)
            {
                possibleReward.Add(_scriptableDatabase.GetCrystalBase(crystalInfo));
            }
            result.Add(new LotteryChanceRewardComp(possibleReward, crystalReward.PercentChance / totalPercent));
        }

        foreach (var characterReward in lotteryRewards.LotteryCharacterRewards)
        {
            List<IUIItemResource> possibleReward = new List<IUIItemResource>();
            var pendingCharacterInfo = GetVettedCharactersFromTags(characterReward.characterRewardTags);

            foreach (var characterInfo in pendingCharacterInfo)
            {
                possibleReward.Add(_scriptableDatabase.GetCharacterBase(characterInfo));
            }
            result.Add(new LotteryChanceRewardComp(possibleReward, characterReward.PercentChance / totalPercent));
        }

        foreach (var weaponReward in lotteryRewards.LotteryWeaponRewards)
        {
            List<IUIItemResource> possibleReward = new List<IUIItemResource>();
            var pendingWeaponInfo = GetVettedWeaponsFromTags(weaponReward.weaponRewardTags);
            foreach (var weaponInfo in pendingWeaponInfo)
            {
                possibleReward.Add(_scriptableDatabase.GetWeaponBase(weaponInfo));
            }
            result.Add(new LotteryChanceRewardComp(possibleReward, weaponReward.PercentChance / totalPercent));
        }

        return result;
    }

    /// <summary>
    /// Picks one fixed reward to represent the set by category precedence, not by comparing across
    /// categories: any crystal beats every character, and any character beats every weapon.
    /// Crystals rank by Priority, characters and weapons by star tier then level, highest first.
    /// For example, characters at (tier 4, level 30) and (tier 5, level 1) yield the tier-5 one.
    /// Returns null for null or fully empty fixed rewards.
    /// </summary>
    public IUIItemResource GetHighestValueFixedReward(IFixedRewards fixedRewards)
    {
        if (fixedRewards != null)
        {
            var crystalRewards = new List<ICrystalBase>();
            foreach (var fixedCrystalReward in fixedRewards.FixedCrystalRewards)
            {
                crystalRewards.Add(_scriptableDatabase.GetCrystalBase(fixedCrystalReward.crystalId));
            }
            if (crystalRewards.Count > 0)
            {
                // OrderByDescending is a stable sort, so among equal priorities the first listed
                // fixed entry is returned; the same holds for the tier and level ties below.
                crystalRewards = new List<ICrystalBase>(crystalRewards.OrderByDescending(x => x.Priority).ToList());
                return crystalRewards[0];
            }

            var fixedCharacterRewards = new List<FixedCharacterReward>();
            foreach (var fixedCharacterReward in fixedRewards.FixedCharacterRewards)
            {
                fixedCharacterRewards.Add(fixedCharacterReward);
            }
            if (fixedCharacterRewards.Count > 0)
            {
                fixedCharacterRewards = new List<FixedCharacterReward>(fixedCharacterRewards.OrderByDescending(x => x.starTier).ThenByDescending(y => y.level).ToList());
                return _scriptableDatabase.GetCharacterBase(fixedCharacterRewards[0].characterId);
            }

            var fixedWeaponRewards = new List<FixedWeaponReward>();
            foreach (var fixedWeaponReward in fixedRewards.FixedWeaponRewards)
            {
                fixedWeaponRewards.Add(fixedWeaponReward);
            }
            if (fixedWeaponRewards.Count > 0)
            {
                fixedWeaponRewards = new List<FixedWeaponReward>(fixedWeaponRewards.OrderByDescending(x => x.starTier).ThenByDescending(y => y.level).ToList());
                return _scriptableDatabase.GetWeaponBase(fixedWeaponRewards[0].weaponId);
            }


        }
        return null;
    }

    /// <summary>
    /// Resolves a tag list to the base IDs that carry every tag. The result is seeded from the
    /// first tag's index and then intersected with each later tag's list. For example, A→{x,y,z},
    /// B→{y,z}, C→{z,w} gives {z}. Whenever the running list is empty, the current tag's list is
    /// added instead of intersected. An empty tag list returns an empty list, and Intersect drops
    /// duplicate IDs.
    /// </summary>
    private List<string> GetVettedCharactersFromTags(List<CharacterRewardTag> rewardTags)
    {
        List<string> characterRewards = new List<string>();
        foreach (var rewardTag in rewardTags)
        {
            if (characterRewards.Count == 0)
            {
                characterRewards.AddRange(_characterRewardMap[rewardTag]);
            }
            else
            {
                characterRewards = new List<string>(characterRewards.Intersect(_characterRewardMap[rewardTag]).ToList());
            }
        }

        return characterRewards;
    }

    /// <summary>
    /// Same tag resolution as GetVettedCharactersFromTags, over the crystal index.
    /// </summary>
    private List<string> GetVettedCrystalsFromTags(List<CrystalRewardTag> rewardTags)
    {
        List<string> crystalRewards = new List<string>();
        foreach (var rewardTag in rewardTags)
        {
            if (crystalRewards.Count == 0)
            {
                crystalRewards.AddRange(_crystalRewardMap[rewardTag]);
            }
            else
            {
                crystalRewards = new List<string>(crystalRewards.Intersect(_crystalRewardMap[rewardTag]).ToList());
            }
        }

        return crystalRewards;
    }

    /// <summary>
    /// Same tag resolution as GetVettedCharactersFromTags, over the weapon index.
    /// </summary>
    private List<string> GetVettedWeaponsFromTags(List<WeaponRewardTag> rewardTags)
    {
        List<string> weaponRewards = new List<string>();
        foreach (var rewardTag in rewardTags)
        {
            if (weaponRewards.Count == 0)
            {
                weaponRewards.AddRange(_weaponRewardMap[rewardTag]);
            }
            else
            {
                weaponRewards = new List<string>(weaponRewards.Intersect(_weaponRewardMap[rewardTag]).ToList());
            }
        }

        return weaponRewards;
    }

    /// <summary>
    /// Adds the fixed rewards once, then rolls the lottery a random number of times, each roll
    /// adding at most one item. Returns the shared accumulator, which also holds anything from
    /// earlier calls that was not yet collected. Nothing reaches the inventory until CollectRewards
    /// runs, and a null info turns off the drop rate modifier for every roll.
    /// </summary>
    public PendingRewards GetRewards(IFixedRewards fixedRewards, ILotteryRewards lotteryRewards, GetRewardsAdditionalInfo info = null)
    {
        // fixed rewards
        if (fixedRewards != null)
        {
            GetFixedRewards(fixedRewards);
        }

        // LOTTERY
        if (lotteryRewards != null)
        {
            var numberOfRolls = UnityEngine.Random.Range(lotteryRewards.MinRoll, lotteryRewards.MaxRoll);
            
            Snitch.Log("RewardManager: PeekAtRewards: Number of rolls for lotteryRewards: " + numberOfRolls);

            for (int i = 0; i < numberOfRolls; ++i)
            {
                LotteryDrawFromPossibleRewards(lotteryRewards, info);
            }
        }

        return _pendingRewards;
    }

    /// <summary>
    /// Copies every fixed entry into pending templates. Entries whose ID is missing from the
    /// database are logged and skipped rather than failing the batch. Character levels are clamped
    /// to 0..MaxCharacterLevel, so 120 with a max of 80 becomes 80; weapon levels pass through
    /// unclamped. Currency amounts are summed per type, so entries of 50 and 30 of one type become
    /// a pending 80, and XP adds to the running total.
    /// </summary>
    private void GetFixedRewards(IFixedRewards fixedRewards)
    {
        if (fixedRewards == null) return;

        foreach (var crewardInfo in fixedRewards.FixedCharacterRewards)
        {
            ICharacterBase characterBase = _scriptableDatabase.GetCharacterBase(crewardInfo.characterId);
            if (characterBase == null)
            {
                Snitch.LogError("Could not reward character with id '" + crewardInfo.characterId + "' because id was not found in database");
                continue;
            }
            int level = Mathf.Clamp(crewardInfo.level, 0, _constants.MaxCharacterLevel);
            HighlightedLog("lime", "Pending Fixed Character Reward Added: " + characterBase.BaseID);
            _pendingRewards.pendingCharacterRewards.Add(new CharacterTemplate(characterBase, level, crewardInfo.starTier));
        }

        foreach (var wrewardInfo in fixedRewards.FixedWeaponRewards)
        {
            IWeaponBase weaponBase = _scriptableDatabase.GetWeaponBase(wrewardInfo.weaponId);
            if (weaponBase == null)
            {
                Snitch.LogError("Could not reward weapon with id '" + wrewardInfo.weaponId + "' because id was not found in database");
                continue;
            }
            HighlightedLog("lime", "Pending Fixed Weapon Reward Added: " + weaponBase.BaseID);
            _pendingRewards.pendingWeaponRewards.Add(new WeaponTemplate(weaponBase, wrewardInfo.starTier, wrewardInfo.level));
        }

        foreach (var crewardInfo in fixedRewards.FixedCrystalRewards)
        {
            ICrystalBase crystalBase = _scriptableDatabase.GetCrystalBase(crewardInfo.crystalId);
            if (crystalBase == null)
            {
                Snitch.LogError("Could not reward crystal with id '" + crewardInfo.crystalId + "' because crystal was not found in database");
                continue;
            }
            HighlightedLog("lime", "Pending Fixed Crystal Reward Added: " + crystalBase.BaseID);
            // Readiness comes from the reward set's IsCrystalReadyToOpen, shared by all its
            // crystals, not from each entry.
            _pendingRewards.pendingCrystalRewards.Add(new CrystalTemplate(crystalBase, fixedRewards.IsCrystalReadyToOpen));
        }
        foreach (var curr in fixedRewards.CurrencyRewards)
        {
            if (!_pendingRewards.pendingCurrencyRewards.ContainsKey(curr.Type))
            {
                _pendingRewards.pendingCurrencyRewards.Add(curr.Type, 0);
            }
            _pendingRewards.pendingCurrencyRewards[curr.Type] += curr.Amount;
        }
        _pendingRewards.pendingXpReward += fixedRewards.XPReward;
    }

    /// <summary>
    /// Performs one lottery roll. Categories whose inventory is full are removed from the pool
    /// before rolling, so their chances vanish instead of passing to other entries, and a roll
    /// beyond the remaining chances yields nothing. Fullness is checked against the inventory only,
    /// not against items already pending. The pool order (characters, weapons, crystals) decides
    /// which entry a given roll value hits.
    /// </summary>
    private void LotteryDrawFromPossibleRewards(ILotteryRewards lotteryRewards, GetRewardsAdditionalInfo info)
    {
        if (lotteryRewards == null) return;
        var possibleTypes = new List<ILotteryReward>();
        if (!_inventory.IsCharacterInventoryFull())
        {
            foreach (var type in lotteryRewards.LotteryCharacterRewards)
            {
                possibleTypes.Add(type);
            }
        }
        
        if (!_inventory.IsWeaponInventoryFull())
        {
            foreach (var type in lotteryRewards.LotteryWeaponRewards)
            {
                possibleTypes.Add(type);
            }
        }

        if (!_inventory.IsCrystalInventoryFull())
        {
            foreach (var type in lotteryRewards.LotteryCrystalRewards)
            {
                possibleTypes.Add(type);
            }
        }

        int winningIndex = GetWinningRewardIndex(possibleTypes, info);
        if (winningIndex >= 0)
        {
            ILotteryReward winner = possibleTypes[winningIndex];
            // Dispatch compares exact runtime types, so an instance of a subclass of these reward
            // types matches no branch and the roll adds nothing.
            var winningType = winner.GetType();
            if (winningType.Equals(typeof(LotteryWeaponReward)))
            {
                var weaponInfo = (LotteryWeaponReward)winner;
                var template = GetWeaponRewardInfo(weaponInfo.weaponRewardTags, weaponInfo.starTier, weaponInfo.level);
                HighlightedLog("cyan", "Pending Lottery Weapon Reward Added: " + template.weaponBase.BaseID);
                _pendingRewards.pendingWeaponRewards.Add(template);
            }
            else if (winningType.Equals(typeof(LotteryCharacterReward)))
            {
                var characterInfo = (LotteryCharacterReward)winner;
                var template = GetCharacterRewardInfo(characterInfo.characterRewardTags, characterInfo.starTier);
                HighlightedLog("cyan", "Pending Lottery Character Reward Added: " + template.characterBase.BaseID);
                _pendingRewards.pendingCharacterRewards.Add(template);
            }
            else if (winningType.Equals(typeof(LotteryCrystalReward)))
            {
                LotteryCrystalReward crystalInfo = (LotteryCrystalReward)winner;
                var template = GetCrystalRewardInfo(crystalInfo.crystalRewardTags, lotteryRewards.IsCrystalReadyToOpen);
                HighlightedLog("cyan", "Pending Lottery Crystal Reward Added: " + template.crystalBase.BaseID);
                _pendingRewards.pendingCrystalRewards.Add(template);
            }
        }
    }

    //the highestEnemyLevel variable is used in lieu of passing character xp multipliers types into this class - maybe its worthwhile to do for future (this will be the highest enemey level in wave, as well as when xp multipliers are active)
    public CollectedRewards CollectRewards(EconTransaction econTransaction, int highestEnemyLevel = 0, params string[] characterInstanceIDs)
    {
        // Requested before any inventory change and finished after the pending set is replaced, so
        // every change below happens between the two calls.
        ILens mmmSaveLens = _saveManager.RequestDeferredSave();
        var collectedRewards = new CollectedRewards();
        if (_pendingRewards != null)
        {
            foreach (var characterReward in _pendingRewards.pendingCharacterRewards)
            {
                var instanceId = _inventory.AddCharacter(econTransaction, characterReward.characterBase, characterReward.level, characterReward.starTier);
                if (!string.IsNullOrEmpty(instanceId))
                {
                    var character = _inventory.GetCharacter(instanceId);
                    collectedRewards.collectedCharacterRewardItem.Add(character);
                }
            }

            foreach (var weaponReward in _pendingRewards.pendingWeaponRewards)
            {
                // Weapons are added with the fixed argument 1 and the template's star tier; the
                // template's level is not passed.
                var instanceId = _inventory.AddWeapon(econTransaction, weaponReward.weaponBase, 1, weaponReward.StarTier, true, false);
                if (!string.IsNullOrEmpty(instanceId))
                {
                    collectedRewards.collectedWeaponRewardItem.Add(_inventory.GetWeapon(instanceId));
                }
            }

            foreach (var crystalReward in _pendingRewards.pendingCrystalRewards)
            {
                var instanceId = _inventory.AddCrystal(econTransaction, crystalReward.crystalBase, crystalReward.isReadyToOpen);
                if (!string.IsNullOrEmpty(instanceId))
                {
                    collectedRewards.collectedCrystalRewardItem.Add(_inventory.GetCrystal(instanceId));
                }
            }


            foreach (var curr in _pendingRewards.pendingCurrencyRewards)
            {
                _inventory.DepositCurrency(econTransaction, curr.Key, curr.Value);
                // Reported as one Currency per type, carrying the amount already summed in
                // PendingRewards.
                collectedRewards.collectedCurrencyReward.Add(new Currency(curr.Key, curr.Value));
            }

            if (characterInstanceIDs != null)
            {
                foreach (var charInstaceId in characterInstanceIDs)
                {
                    var character = _inventory.GetCharacter(charInstaceId);
                    if (character != null)
                    {
                        // The divisor stays 1 unless an enemy level is given and the character
                        // outranks it; then it is the level gap. With 100 pending XP, a level-12
                        // character against enemy level 10 gets factor 2 and 50 XP, while a
                        // level-8 or level-10 character gets the full 100. The division is
                        // floored.
                        float xpFactor = 1f;
                        if (highestEnemyLevel > 0)
                        {
                            int levelDifference = character.Progress.Level.Current - highestEnemyLevel;
                            xpFactor = levelDifference > 0 ? levelDifference : 1;
                        }
                        
                        Snitch.Log("RewardManager: CollectRewards: " +
                            "pending XP: " + _pendingRewards.pendingXpReward +
                            " adjusted xp: " + Mathf.FloorToInt(_pendingRewards.pendingXpReward/xpFactor) +
                            " xpFactor: " + xpFactor +
                            " highestEnemyLevel: " + highestEnemyLevel +
                            " character Level: " + character.Progress.Level.Current);
                        int xpRewarded = _inventory.GiveCharacterXP(econTransaction, charInstaceId, Mathf.FloorToInt(_pendingRewards.pendingXpReward / xpFactor));
                        collectedRewards.collectedXpRewards.Add(charInstaceId, xpRewarded);
                    }
                }
            }
            // A new instance rather than cleared lists, so PendingRewards objects returned by
            // earlier GetRewards calls keep their contents.
            _pendingRewards = new PendingRewards();
        }

        mmmSaveLens.Finish();
        return collectedRewards;
    }

    /// <summary>
    /// Walks the pool, adding each entry's chance plus its drop rate adjustment, and picks the
    /// first entry whose running total reaches a roll in 0..1. With chances 0.2 and 0.3, a roll of
    /// 0.4 picks index 1 (totals 0.2, then 0.5), while 0.7 picks nothing and returns -1. If the
    /// adjusted total exceeds 1, the first result is discarded and a second roll in 0..total is
    /// matched against the same totals, so it always lands on an entry. With chances 0.8 and 0.6, a
    /// second roll of 1.0 picks index 1.
    /// </summary>
    private int GetWinningRewardIndex(List<ILotteryReward> lotteryRewards, GetRewardsAdditionalInfo info)
    {
        float rollResult = UnityEngine.Random.Range(0f, 1f);
        HighlightedLog("yellow", "rollresult: " + rollResult);
        float runningPercentChance = 0f;

        int winningIndex = -1;

        for (int i = 0; i < lotteryRewards.Count; ++i)
        {
            // The adjustment applies only when info is given, and it is 0 for crystals and for
            // entries below tier 5.
            float chanceModifier = info != null ? ComputeDropRateAdjustment(lotteryRewards[i]) : 0f;
            runningPercentChance += lotteryRewards[i].PercentChance + chanceModifier;
            HighlightedLog("white", "rollResult: " + rollResult + 
                                    " reward percentchance: " + lotteryRewards[i].PercentChance +
                                    " chanceModifier: " + chanceModifier + 
                                    " runningPercentChance: " + runningPercentChance);
            // first reward to match the roll gets it
            if (winningIndex == -1 && rollResult <= runningPercentChance)
            {
                winningIndex = i;
            }
        }

        // Totals of at most 1 keep the first pass's result, including a miss, and only that winner
        // updates the modifier.
        if (runningPercentChance <= 1.0f)
        {
            if (info != null && winningIndex >= 0 && winningIndex < lotteryRewards.Count)
            {
                UpdateDropRateModifier(lotteryRewards[winningIndex], info);
            }
            return winningIndex;
        }

        var totalPercentages = runningPercentChance;
        if (totalPercentages > 1.0f)
        {
            // if total percentages is over 100% then there will be a chance to miss rewards, so need another roll table to adjust
            rollResult = UnityEngine.Random.Range(0f, totalPercentages);

            HighlightedLog("orange", "weighted rollresult: " + rollResult);
            runningPercentChance = 0f;

            for (int i = 0; i < lotteryRewards.Count; ++i)
            {
                float chanceModifier = info != null ? ComputeDropRateAdjustment(lotteryRewards[i]) : 0f;
                runningPercentChance += lotteryRewards[i].PercentChance + chanceModifier;
                HighlightedLog("white", "weighted rollResult: " + rollResult +
                        " reward percentchance: " + lotteryRewards[i].PercentChance +
                        " chanceModifier: " + chanceModifier +
                        " runningPercentChance: " + runningPercentChance);

                // first reward to match the roll gets it
                if (rollResult <= runningPercentChance)
                {
                    if (info != null && i < lotteryRewards.Count)
                    {
                        UpdateDropRateModifier(lotteryRewards[i], info);
                    }
                    return i;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Extra chance for tier-5 character and weapon entries, from the profile's current modifier;
    /// every other entry, including every crystal, gets 0.
    /// </summary>
    private float ComputeDropRateAdjustment(ILotteryReward lotteryReward)
    {
        var dropRateModifier = _playerProfileManager.TopTierDropRateModifier;

        var characterReward = lotteryReward as LotteryCharacterReward;
        // characters only have one star-tier for now
        if (characterReward != null)  
        {
            if (characterReward.starTier == 5) // highest star tier is 5
            {
                return ComputeTopTierDropRateAdjustMent(characterReward.PercentChance);
            }
        }
        else
        {
            var weaponReward = lotteryReward as LotteryWeaponReward;
            // weapons only have one star-tier for now
            if (weaponReward != null)
            {
                if (weaponReward.starTier == 5) // highest star tier is 5
                {
                    return ComputeTopTierDropRateAdjustMent(weaponReward.PercentChance);
                }
            }
        }

        return 0f;
    }

    /// <summary>
    /// Turns the multiplicative modifier into an additive bonus, chance × modifier − chance. With
    /// chance 0.05 and modifier 1.5 the bonus is 0.025, for an effective 0.075. A modifier of 1
    /// adds nothing, and one below 1 subtracts.
    /// </summary>
    public float ComputeTopTierDropRateAdjustMent(float percentChance)
    {
        var dropRateModifier = _playerProfileManager.TopTierDropRateModifier;

        return percentChance * dropRateModifier - percentChance;
    }

    /// <summary>
    /// Raises the profile modifier by the info's contribution when a character or weapon below tier
    /// 5 wins. A tier-5 win resets the modifier only if WillResetDropRateModifier is set, and
    /// crystal wins leave it untouched. For example, a modifier of 1.0 with contribution 0.1
    /// becomes 1.1 after one lower-tier win and 1.2 after two. Each new value is written to the
    /// profile manager, which the next ComputeDropRateAdjustment call reads, so later rolls in the
    /// same GetRewards call are affected.
    /// </summary>
    private void UpdateDropRateModifier(ILotteryReward lotteryReward, GetRewardsAdditionalInfo info)
    {
        var dropRateModifier = _playerProfileManager.TopTierDropRateModifier;

        var characterReward = lotteryReward as LotteryCharacterReward;
        // characters only have one star-tier for now
        if (characterReward != null)
        {
            if (characterReward.starTier < 5) // highest star tier is 5
            {
                float newModifier = dropRateModifier + info.DropRateModifierContribution;
                HighlightedLog("lime","Increasing drop rate modifier to: " + newModifier);
                _playerProfileManager.TopTierDropRateModifier = newModifier;
            }
            else if (info.WillResetDropRateModifier)
            {
                HighlightedLog("lime", "Resetting drop rate modifier");
                _playerProfileManager.ResetTopTierDropRateModifier();
            }
        }
        else
        {
            var weaponReward = lotteryReward as LotteryWeaponReward;
            // weapons only have one star-tier for now
            if (weaponReward != null)
            {
                if (weaponReward.starTier < 5) // highest star tier is 5
                {
                    float newModifier = dropRateModifier + info.DropRateModifierContribution;
                    HighlightedLog("lime", "Increasing drop rate modifier to: " + newModifier);
                    _playerProfileManager.TopTierDropRateModifier = newModifier;
                }
                else if (info.WillResetDropRateModifier)
                {
                    HighlightedLog("lime", "Resetting drop rate modifier");
                    _playerProfileManager.ResetTopTierDropRateModifier();
                }
            }
        }
    }

    /// <summary>
    /// Chooses one base uniformly among those carrying all the tags. Unity's int Random.Range
    /// excludes its upper bound, so indexes 0..Count−1 are all reachable, and the tags must match
    /// at least one character. The character starts at level 1 with the entry's star tier, and an
    /// empty tag list logs a warning and returns null.
    /// </summary>
    private CharacterTemplate GetCharacterRewardInfo(List<CharacterRewardTag> rewardTags, int tier)
    {
        if (rewardTags.Count < 1)
        {
            Snitch.LogWarning("RewardManager: Missing character reward tags. Check fixed/lottery reward values");
            return null;
        }

        List<string> characterRewards = GetVettedCharactersFromTags(rewardTags);

        int rollResult = UnityEngine.Random.Range(0, characterRewards.Count);
        Snitch.Log("Reward Manager: GetCharacterRewardInfo: rollResult: " + rollResult + " charactersCount: " + characterRewards.Count);
        string winningCharacter = characterRewards[rollResult];
        var characterBase = _scriptableDatabase.GetCharacterBase(winningCharacter);

        return new CharacterTemplate(characterBase, 1, tier);
    }

    /// <summary>
    /// Same uniform pick over weapons, keeping the entry's tier and level. Unlike the character and
    /// crystal versions, an empty tag list is not checked here, and the tags must match at least
    /// one weapon.
    /// </summary>
    private WeaponTemplate GetWeaponRewardInfo(List<WeaponRewardTag> rewardTags, int tier, int level)
    {
        List<string> weaponRewards = GetVettedWeaponsFromTags(rewardTags);

        int rollResult = UnityEngine.Random.Range(0, weaponRewards.Count);
        string winningWeapon = weaponRewards[rollResult];
        var weaponBase = _scriptableDatabase.GetWeaponBase(winningWeapon);

        return new WeaponTemplate(weaponBase, tier, level);
    }

    /// <summary>
    /// Uniform pick over crystals, with readiness passed through from the reward set; an empty tag
    /// list logs a warning and returns null.
    /// </summary>
    private CrystalTemplate GetCrystalRewardInfo(List<CrystalRewardTag> rewardTags, bool isReadyToOpen)
    {
        if (rewardTags.Count < 1)
        {
            Snitch.LogWarning("RewardManager: Missing crystal reward tags. Check fixed/lottery reward values");
            return null;
        }

        List<string> crystalRewards = GetVettedCrystalsFromTags(rewardTags);

        int rollResult = UnityEngine.Random.Range(0, crystalRewards.Count);
        string winningCrystal = crystalRewards[rollResult];
        var crystalBase = _scriptableDatabase.GetCrystalBase(winningCrystal);

        return new CrystalTemplate(crystalBase, isReadyToOpen);
    }

    /// <summary>
    /// Wraps the message in a rich-text color tag with a RewardManager prefix before logging.
    /// </summary>
    private void HighlightedLog(string color, string message)
    {
        Snitch.Log(string.Format("<color={0}>RewardManager: {1}</color>", color,message));
    }

}

/// <summary>
/// Holds rewards won but not yet added to the inventory. GetRewards only appends to its lists and
/// adds to its totals, and CollectRewards replaces it rather than clearing it.
/// </summary>
public class PendingRewards
{
    public int pendingXpReward = 0;
    public List<CharacterTemplate> pendingCharacterRewards = new List<CharacterTemplate>();
    public List<WeaponTemplate> pendingWeaponRewards = new List<WeaponTemplate>();
    public List<CrystalTemplate> pendingCrystalRewards = new List<CrystalTemplate>();
    /// <summary>
    /// One entry per currency type, holding the sum of every amount awarded for that type.
    /// </summary>
    public Dictionary<CurrencyType, int> pendingCurrencyRewards = new Dictionary<CurrencyType, int>();
}

/// <summary>
/// Report of what CollectRewards actually placed in the inventory, plus the XP granted per
/// character instance ID.
/// </summary>
public class CollectedRewards
{
    public List<IInventoryCharacterInstance> collectedCharacterRewardItem = new List<IInventoryCharacterInstance>();
    public List<IInventoryWeaponInstance> collectedWeaponRewardItem = new List<IInventoryWeaponInstance>();
    public List<ICrystalInstance> collectedCrystalRewardItem = new List<ICrystalInstance>();
    public List<Currency> collectedCurrencyReward = new List<Currency>();
    public Dictionary<string, int> collectedXpRewards = new Dictionary<string, int>();

    /// <summary>
    /// Gathers instance IDs of all collected items in the order crystals, characters, weapons;
    /// currency and XP have none and are not included.
    /// </summary>
    public List<string> GetAllInstanceID()
    {
        var instanceIds = new List<string>();
        foreach (var result in collectedCrystalRewardItem)
        {
            instanceIds.Add(result.InstanceID);
        }
        foreach (var result in collectedCharacterRewardItem)
        {
            instanceIds.Add(result.ItemInformation.InstanceID);
        }
        foreach (var result in collectedWeaponRewardItem)
        {
            instanceIds.Add(result.ItemInformation.InstanceID);
        }
        return instanceIds;
    }
}
