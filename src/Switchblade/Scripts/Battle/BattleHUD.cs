/*
 * Turns requests from other code into HUD visibility changes. Each Request method creates a lens,
 * applies its effect at once and registers an Always callback that undoes or recomputes the effect
 * when the lens completes, so each effect lasts while a lens is outstanding. The two blackout
 * panels are shown while their lens lists are non-empty. Hide-HUD lenses live in a
 * BooleanLensManager whose non-emptiness drives the animator's "Hide" bool and the ShouldHide
 * observable. Piece lenses are combined with OR by the Get...Hidden queries, and OnPiecesChange
 * fires when one is created or completes so listeners can re-query.
 */
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util;
using System.Collections.Generic;
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.Util.ReleaseBuildService;
using System.Collections;
using System;
using Zenject;

public class BattleHUD : SwitchBladeInitializableBehaviour
{
    [SerializeField]
    Animator PanelAnimator;

    /// <summary>
    /// These two lists act as reference counts: each blackout object is active exactly while its
    /// list holds at least one lens.
    /// </summary>
    private List<Lens> blackOutTopLenses = new List<Lens>();
    private List<Lens> blackOutBottomLenses = new List<Lens>();
    /// <summary>
    /// Lenses are only added and removed here; no other visible effect is tied to this list in this
    /// class.
    /// </summary>
    private List<Lens> disablePauseLenses = new List<Lens>();
    private List<Lens> underbarPauseLenses = new List<Lens>();
    /// <summary>
    /// Filled once in Initialized, so RequestPauseHealthUnderBar reaches only the health bars found
    /// under this object at that time.
    /// </summary>
    private List<HealthBar> hudHealthBars = new List<HealthBar>();
    LensManager<BattleHUDPieceLens> battleHUDPieceLenses = new LensManager<BattleHUDPieceLens>();
    /// <summary>
    /// The empty default delegate lets OnPiecesChange() be invoked with no subscribers without a
    /// null check.
    /// </summary>
    public event Action OnPiecesChange = delegate { };
    LensManager<Lens> highlightSwitchButton = new LensManager<Lens>();
    public LensManager<Lens> HighlightSwitchButton { get { return highlightSwitchButton; } set { highlightSwitchButton = value; } }
    BooleanLensManager hideHUDManager = new BooleanLensManager();
    /// <summary>
    /// Starts false and is recomputed by UpdateAnimator, so it holds true exactly while any hide
    /// lens exists.
    /// </summary>
    ObservableStruct<bool> shouldHide = new ObservableStruct<bool>(false, null);
    public IObservableValue<bool> ShouldHide { get { return shouldHide; } }

    [SerializeField]
    private GameObject blackOutTop;

    [SerializeField]
    private GameObject blackOutBottom;

    [SerializeField]
    private RoundStartUI roundStartUI;

    [SwitchBladeInject]
    private PausePanel pausePanel;

    [SwitchBladeInjectOptional]
    private IReleaseBuildService releaseBuildService;

    [SwitchBladeInject]
    private IInstantiator instantiator;

    [SerializeField]
    private GameObject debugVersionTextContainer;

    public RoundStartUI RoundStartUI
    {
        get { return roundStartUI; }
    }

    /// <summary>
    /// Blackouts are forced inactive first because the Request methods only toggle them when their
    /// count moves between zero and one.
    /// </summary>
    protected override void Initialized()
    {
        blackOutBottom.SetActive(false);
        blackOutTop.SetActive(false);
        GetComponentsInChildren(hudHealthBars);

        this.gameObject.InitializeChildren(true);

        // The injection is optional, so the null check comes first; the version text is only added
        // when the service reports a non-release build.
        if (releaseBuildService != null && !releaseBuildService.IsReleaseBuild)
        {
            instantiator.InstantiatePrefabResource(VersionTextDisplay.PrefabPath, debugVersionTextContainer.transform);
        }

        // When the object is already active, the enabled hook runs here so the animator gets its
        // initial Hide value straight away.
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        UpdateAnimator();
    }

    public void OpenPausePanel()
    {
        pausePanel.OpenPauseModal();
    }

    public Lens RequestDisablePause()
    {
        Lens lens = new Lens();
        disablePauseLenses.Add(lens);
        lens.Always(() => disablePauseLenses.Remove(lens));
        return lens;
    }

    public Lens RequestBlackOutTop()
    {
        Lens lens = new Lens();
        // The check runs before Add, so only the first outstanding lens activates the panel. For
        // example, with two requests the first activates it and the second skips; finishing one
        // leaves a count of 1 so it stays visible, and finishing the other hides it.
        if (blackOutTopLenses.Count == 0) blackOutTop.SetActive(true);
        blackOutTopLenses.Add(lens);
        lens.Always(delegate ()
        {
            blackOutTopLenses.Remove(lens);
            if (blackOutTopLenses.Count == 0) blackOutTop.SetActive(false);
        });
        return lens;
    }

    public Lens RequestBlackOutBottom()
    {
        Lens lens = new Lens();
        if (blackOutBottomLenses.Count == 0) blackOutBottom.SetActive(true);
        blackOutBottomLenses.Add(lens);
        lens.Always(delegate ()
        {
            blackOutBottomLenses.Remove(lens);
            if (blackOutBottomLenses.Count == 0) blackOutBottom.SetActive(false);
        });
        return lens;
    }

    /// <summary>
    /// Takes one stop-underbar lens from every collected health bar, so the returned lens stands
    /// for all of them; completing it finishes each of those lenses.
    /// </summary>
    public Lens RequestPauseHealthUnderBar()
    {
        Lens lens = new Lens();
        underbarPauseLenses.Add(lens);
        List<Lens> pauseLenses = new List<Lens>();
        foreach (HealthBar h in hudHealthBars)
        {
            pauseLenses.Add(h.RequestStopUnderbarLens());
        }
        lens.Always(delegate ()
        {
            foreach (Lens l in pauseLenses)
            {
                l.Finish();
            }
            underbarPauseLenses.Remove(lens);
            pauseLenses.Clear();
        });
        return lens;
    }

    public IDestructibleLens RequestHideHUD()
    {
        // UpdateAnimator runs right after the lens is created so Hide turns on immediately; the
        // Always callback recomputes when the lens ends, and Hide stays on if other hide lenses
        // remain.
        BooleanLens hideLens = hideHUDManager.CreateLens();
        UpdateAnimator();
        hideLens.Always(UpdateAnimator);
        return hideLens;
    }

    public BattleHUDPieceLens RequestBattleHUDPieceLens(bool hideMayhemBar, bool hideTimer, bool hideAbilities, bool hideSwitchButton)
    {
        BattleHUDPieceLens piecesLens = battleHUDPieceLenses.CreateLens();
        piecesLens.HideMayhemBar = hideMayhemBar;
        piecesLens.HideAbilities = hideAbilities;
        piecesLens.HideTimer = hideTimer;
        piecesLens.HideSwitchButton = hideSwitchButton;
        // Fired on creation and again on completion so listeners re-read the Get...Hidden results.
        OnPiecesChange();
        piecesLens.Always(delegate () { OnPiecesChange(); });
        return piecesLens;
    }

    /// <summary>
    /// ORs one flag across every active piece lens, so a piece is hidden if any lens asks for it,
    /// and shown when there are no lenses. The next three methods do the same for their own flags.
    /// </summary>
    public bool GetMayhemBarHidden()
    {
        var lenses = battleHUDPieceLenses.Lenses;
        bool mayhemBarHidden = false;
        foreach (BattleHUDPieceLens piecesLens in lenses)
        {
            mayhemBarHidden = mayhemBarHidden || piecesLens.HideMayhemBar;
        }
        return mayhemBarHidden;
    }

    public bool GetAbilitiesHidden()
    {
        var lenses = battleHUDPieceLenses.Lenses;
        bool abilitiesHidden = false;
        foreach (BattleHUDPieceLens piecesLens in lenses)
        {
            abilitiesHidden = abilitiesHidden || piecesLens.HideAbilities;
        }
        return abilitiesHidden;
    }

    public bool GetTimerHidden()
    {
        var lenses = battleHUDPieceLenses.Lenses;
        bool timerHidden = false;
        foreach (BattleHUDPieceLens piecesLens in lenses)
        {
            timerHidden = timerHidden || piecesLens.HideTimer;
        }
        return timerHidden;
    }

    public bool GetSwitchButtonHidden()
    {
        var lenses = battleHUDPieceLenses.Lenses;
        bool switchButtonHidden = false;
        foreach (BattleHUDPieceLens piecesLens in lenses)
        {
            switchButtonHidden = switchButtonHidden || piecesLens.HideSwitchButton;
        }
        return switchButtonHidden;
    }

    /// <summary>
    /// ShouldHide is updated first and the animator then reads its current value, so the observable
    /// and the Hide bool always agree.
    /// </summary>
    private void UpdateAnimator()
    {
        shouldHide.UpdateValue(hideHUDManager.AnyLensesExist<BooleanLens>());
        PanelAnimator.SetBool("Hide", shouldHide.Current);
    }

    /// <summary>
    /// The returned promise is resolved later by a coroutine running on this behaviour.
    /// </summary>
    public IPromise GetHUDSettled()
    {
        Deferred deferred = new Deferred();
        StartCoroutine(WaitForHUDSettled(deferred));
        return deferred;
    }

    private IEnumerator WaitForHUDSettled(Deferred deferred)
    {
        // Polls once per frame on layer 0 and resolves only when the state is BattleHUDIdle and no
        // transition is in progress.
        while (!PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("BattleHUDIdle") || PanelAnimator.IsInTransition(0))
        {
            yield return null;
        }
        deferred.Resolve();
    }
}
