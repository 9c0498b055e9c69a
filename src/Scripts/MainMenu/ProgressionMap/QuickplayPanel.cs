/*
 * Offers three quick-play opponents, easy, medium and hard, generated around the player's current
 * loadout difficulty. The nested Factory claims a pooled panel, pushes it onto the navigation
 * stack with a back button that pops it, and calls Configure. CleanPanel cleans the three buttons
 * and releases the panel to the pool.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using Zenject;

public class QuickplayPanel : DepthPanel
{
    public class Factory : IFactory<System.Action, QuickplayPanel>
    {
        private IInstantiator instantiator;
        private BackButton.Factory backButtonFactory;
        private PanelNavigationController navController;
        private PoolingService pool;
        private Transform root;

        public Factory(IInstantiator instantiator, BackButton.Factory backButtonFactory, PanelNavigationController navController, PoolingService pool, Transform root) {
            this.instantiator = instantiator;
            this.backButtonFactory = backButtonFactory;
            this.navController = navController;
            this.root = root;
            this.pool = pool;
        }

        /// <summary>
        /// Instantiate is given to Claim to build a panel from the QuickplayPanel resource prefab.
        /// The claimed panel is then detached from root before Configure fills it in.
        /// </summary>
        public QuickplayPanel Create(System.Action onClose) {
            var toReturn = pool.Claim<QuickplayPanel>(Instantiate,root);
            navController.PushDepthPanel(toReturn);
            toReturn.onCancel = onClose;
            toReturn.backButton = backButtonFactory.Create(navController.PopPanel, navController.GetHighlight());

            toReturn.transform.SetParent(null);
            toReturn.Configure();
            return toReturn;
        }

        public QuickplayPanel Instantiate() {
            var loaded = instantiator.InstantiatePrefabResourceForComponent<QuickplayPanel>("Prefabs/UI/QuickplayPanel");

            return loaded;
        }    
    }

    [SerializeField]
    QuickplayPanelButton easy;

    [SerializeField]
    QuickplayPanelButton medium;
    
    [SerializeField]
    float mediumDifferential;

    [SerializeField]
    QuickplayPanelButton hard;

    [SerializeField]
    float easyDifferential = 5f;

    [SerializeField]
    float hardDifferential = 5f;

    [SwitchBladeInject]
    PoolingService pool;

    [SwitchBladeInject]
    EncounterFactoryQuickPlay encounterGen;

    [SwitchBladeInject]
    TeamDifficultyHelper difficultyHelper;

    protected override void Initialized() {
        base.Initialized();

        MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin);
    }

    /// <summary>
    /// The difficulty targets are the team difficulty minus easyDifferential, plus
    /// mediumDifferential and plus hardDifferential. For example, a team of 20 with the default of
    /// 5 for easy and hard gives 15 and 25. The same config object is reused, so MaxOpponents stays
    /// 1 for all three.
    /// </summary>
    public void Configure() {
        float teamDifficulty = difficultyHelper.CalculatePlayersApproximateCurrentLoadoutDifficulty();

        var configSetup = new QuickPlayEncounterConfig();

        //Easy Gen
        configSetup.Difficulty = teamDifficulty-easyDifferential;
        configSetup.MaxOpponents = 1;
        var opponent = encounterGen.Create(configSetup);
        easy.Configure(opponent);

        configSetup.Difficulty = teamDifficulty + mediumDifferential;
        opponent = encounterGen.Create(configSetup);
        medium.Configure(opponent);

        configSetup.Difficulty = teamDifficulty + hardDifferential;
        opponent = encounterGen.Create(configSetup);
        hard.Configure(opponent);
    }

    /// <summary>
    /// Cleans the three buttons after the base cleanup, then returns this panel to the pool.
    /// </summary>
    public override void CleanPanel() {
        base.CleanPanel();

        easy.Clean();
        medium.Clean();
        hard.Clean();

        pool.Release(this);
    }
}
