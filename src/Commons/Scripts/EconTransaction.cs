/*
 * Records one economy transaction as two separate ledgers, items received and items spent, under a
 * string ID. Each ledger keeps typed lists of inventory items plus running integer totals for
 * standard currency, premium currency and seconds of time. Each list Add method builds an item
 * from its arguments, appends it and returns it so the caller can keep a reference. The nested
 * item classes are set only through their constructors and have no public setters, so an item does
 * not change after it is added.
 */
using System.Collections.Generic;
    
    public class EconTransaction
    {
        /// <summary>
        /// Both ledgers start with empty lists and zero totals; the ID is stored as given, with no
        /// check for null or repeats.
        /// </summary>
        public EconTransaction(string transactionID)
        {
            TransactionID = transactionID;
            ItemsReceived = new EconItems();
            ItemsSpent = new EconItems();
        }

        public string TransactionID { get; private set; }

        public EconItems ItemsReceived { get; private set; }
        public EconItems ItemsSpent { get; private set; }

        
        /// <summary>
        /// The backing lists are created at field initialization, so the properties never return
        /// null even before anything is added.
        /// </summary>
        public class EconItems
        {
            List<ItemCharacter> characters = new List<ItemCharacter>();
            List<ItemCharacterLevelUp> characterLevelUps = new List<ItemCharacterLevelUp>();
            List<ItemCharacterXP> characterXPs = new List<ItemCharacterXP>();

            List<ItemCrystal> crystals = new List<ItemCrystal>();
            List<ItemWeapon> weapons = new List<ItemWeapon>();
            List<ItemWeaponLevelUp> weaponLevelUps = new List<ItemWeaponLevelUp>();

            List<ItemAdWatch> adWatches = new List<ItemAdWatch>();

            int standardCurrency;
            int premiumCurrency;

            int seconds;


            /// <summary>
            /// Each list property returns the backing list itself as an IList, so changes a caller
            /// makes through it land directly in this ledger without passing through the Add
            /// methods.
            /// </summary>
            public IList<ItemCharacter> Characters
            {
                get
                {
                    return characters;
                }
            }

            public IList<ItemCharacterLevelUp> CharacterLevelUps
            {
                get
                {
                    return characterLevelUps;
                }
            }

            public IList<ItemCharacterXP> CharacterXPs
            {
                get
                {
                    return characterXPs;
                }
            }

            public IList<ItemCrystal> Crystals
            {
                get
                {
                    return crystals;
                }
            }

            public IList<ItemWeapon> Weapons
            {
                get
                {
                    return weapons;
                }
            }

            public IList<ItemWeaponLevelUp> WeaponLevelUps
            {
                get
                {
                    return weaponLevelUps;
                }
            }

            public IList<ItemAdWatch> AdWatches
            {
                get
                {
                    return adWatches;
                }
            }

            /// <summary>
            /// These totals start at zero and change only through the matching Add methods below.
            /// </summary>
            public int StandardCurrency { get { return standardCurrency; } }

            public int PremiumCurrency { get { return premiumCurrency; } }

            public int TimeInSeconds { get { return seconds; } }
            
            /// <summary>
            /// Repeated calls with the same instanceID add separate entries; nothing here merges or
            /// rejects duplicates.
            /// </summary>
            public ItemCharacter AddCharacter(string baseID, string instanceID, int starTier, int level)
            {
                ItemCharacter newCharacter = new ItemCharacter(baseID, instanceID, starTier, level);
                characters.Add(newCharacter);

                return newCharacter;
            }

            public ItemCharacterLevelUp AddCharacterLevelUp(string baseID, string instanceID, int starTier, int level)
            {
                ItemCharacterLevelUp newCharacter = new ItemCharacterLevelUp(baseID, instanceID, starTier, level);
                characterLevelUps.Add(newCharacter);

                return newCharacter;
            }

            /// <summary>
            /// Same as AddCharacter but also stores an XP amount on the new entry.
            /// </summary>
            public ItemCharacterXP AddCharacterXP(string baseID, string instanceID, int starTier, int level, int xp)
            {
                ItemCharacterXP newCharacterXP = new ItemCharacterXP(baseID, instanceID, starTier, level, xp);
                characterXPs.Add(newCharacterXP);

                return newCharacterXP;
            }

            public ItemCrystal AddCrystal(string baseID, string instanceID)
            {
                ItemCrystal newCrystal = new ItemCrystal(baseID, instanceID);
                crystals.Add(newCrystal);

                return newCrystal;
            }

            public ItemWeapon AddWeapon(string baseID, string instanceID, int starTier, int level)
            {
                ItemWeapon newWeapon = new ItemWeapon(baseID, instanceID, starTier, level);
                weapons.Add(newWeapon);

                return newWeapon;
            }

            /// <summary>
            /// The newLevel argument is stored in the inherited Level property of the new entry.
            /// </summary>
            public ItemWeaponLevelUp AddWeaponLevelUp(string baseID, string instanceID, int starTier, int newLevel)
            {
                ItemWeaponLevelUp newCharacter = new ItemWeaponLevelUp(baseID, instanceID, starTier, newLevel);
                weaponLevelUps.Add(newCharacter);

                return newCharacter;
            }

            public ItemAdWatch AddAdWatch(string adPlacementId)
            {
                ItemAdWatch newAdPlacement = new ItemAdWatch(adPlacementId);
                adWatches.Add(newAdPlacement);

                return newAdPlacement;
            }

            /// <summary>
            /// Adds to the running total and returns the new sum, e.g. adding 100 then 50 returns
            /// 150 on the second call; a negative amount lowers the total.
            /// </summary>
            public int AddStandardCurrency(int amount)
            {
                standardCurrency += amount;

                return standardCurrency;
            }

            public int AddPremiumCurrency(int amount)
            {
                premiumCurrency += amount;

                return premiumCurrency;
            }

            /// <summary>
            /// The parameter shares the field's name, so this.seconds is needed to reach the field;
            /// returns the new running total.
            /// </summary>
            public int AddTime(int seconds)
            {
                this.seconds += seconds;

                return this.seconds;
            }

        }

        /// <summary>
        /// Base for items identified by a base ID and an instance ID, both fixed at construction.
        /// </summary>
        public abstract class ItemInventoryItem
        {
            public ItemInventoryItem(string baseID, string instanceID)
            {
                BaseID = baseID;
                InstanceID = instanceID;
            }

            public string BaseID { get; private set; }

            public string InstanceID { get; private set; }
        }

        public class ItemCharacter : ItemInventoryItem
        {
            public ItemCharacter(string baseID, string instanceID, int starTier, int level) : base(baseID, instanceID)
            {
                StarTier = starTier;
                Level = level;
            }

            public int StarTier { get; private set; }

            public int Level { get; private set; }

        }

        /// <summary>
        /// Passes newLevel through to the inherited Level, so Level on this type holds the level
        /// given as newLevel.
        /// </summary>
        public class ItemCharacterLevelUp : ItemCharacter
        {
            public ItemCharacterLevelUp(string baseID, string instanceID, int starTier, int newLevel) : base(baseID, instanceID, starTier, newLevel)
            {
            }
        }

        /// <summary>
        /// Adds an XP amount on top of the character fields.
        /// </summary>
        public class ItemCharacterXP : ItemCharacter
        {
            public ItemCharacterXP(string baseID, string instanceID, int starTier, int level, int xp) : base(baseID, instanceID, starTier, level)
            {
                XP = xp;
            }

            public int XP { get; private set; }
        }

        /// <summary>
        /// Carries only the two IDs from its base class.
        /// </summary>
        public class ItemCrystal : ItemInventoryItem
        {
            public ItemCrystal(string baseID, string instanceID) : base(baseID, instanceID)
            {
            }
        }

        public class ItemWeapon : ItemInventoryItem
        {
            public ItemWeapon(string baseID, string instanceID, int starTier, int level) : base(baseID, instanceID)
            {
                StarTier = starTier;
                Level = level;
            }

            public int StarTier { get; private set; }

            public int Level { get; private set; }

        }

        /// <summary>
        /// Like ItemCharacterLevelUp, stores newLevel in the inherited Level property.
        /// </summary>
        public class ItemWeaponLevelUp : ItemWeapon
        {
            public ItemWeaponLevelUp(string baseID, string instanceID, int starTier, int newLevel) : base(baseID, instanceID, starTier, newLevel)
            {
            }
        }

        /// <summary>
        /// Pairs a currency type with an amount, both set once in the constructor.
        /// </summary>
        public class ItemCurrency
        {
            public ItemCurrency(CurrencyType currencyType, int amount)
            {
                Amount = amount;
                CurrencyType = currencyType;
            }

            public int Amount { get; private set; }

            public CurrencyType CurrencyType { get; private set; }
        }

        /// <summary>
        /// Holds a duration in seconds set once in the constructor.
        /// </summary>
        public class ItemTime
        {
            public ItemTime(int seconds)
            {
                Seconds = seconds;
            }

            public int Seconds { get; private set; }
            
        }

        /// <summary>
        /// Holds the ad placement ID passed to AddAdWatch.
        /// </summary>
        public class ItemAdWatch
        {
            public ItemAdWatch(string adPlacementID)
            {
                AdPlacementID = adPlacementID;
            }

            public string AdPlacementID { get; private set; }
        }
    }
