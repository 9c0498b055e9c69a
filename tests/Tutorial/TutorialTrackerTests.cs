using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class TutorialTrackerTests : EngineTest
{
    public class GameFlags
    {
        public HashSet<string> Set = new HashSet<string>();
    }

    public class FlagRequirementDescriptor : BaseTutorialRequirementDescriptor
    {
        public string Flag;
    }

    public class FlagRequirement : TutorialRequirement
    {
        private readonly string flag;
        private readonly GameFlags flags;

        public FlagRequirement(FlagRequirementDescriptor descriptor, GameFlags flags) : base(descriptor)
        {
            flag = descriptor.Flag;
            this.flags = flags;
            AddBeg(new TutorialBegOpenCrystal(flag));
            AddBeg(new TutorialBegEquipNumCharacters(flag.Length));
            SetAvailable();
        }

        public override void UpdateSatisfaction()
        {
            if (flags.Set.Contains(flag))
            {
                SetSatisfied();
            }
            else
            {
                SetUnsatisfied();
            }
        }

        protected override void DoSatisfy()
        {
            flags.Set.Add(flag);
        }
    }

    private class Responder : IActionResponder
    {
        public int Count;

        public void DispatchEvent(ISwitchBladeWrapper provider = null)
        {
            Count++;
        }
    }

    private class GameStateInstaller : MonoInstaller
    {
        public GameFlags Flags;
        public Responder Responder;

        public override void InstallBindings()
        {
            Container.Bind<GameFlags>().FromInstance(Flags);
            Container.Bind<IActionResponder>().FromInstance(Responder);
        }
    }

    private static FlagRequirementDescriptor Requirement(string flag, bool sufficient = false)
    {
        FlagRequirementDescriptor descriptor = ScriptableObject.CreateInstance<FlagRequirementDescriptor>();
        descriptor.Flag = flag;
        descriptor.SufficientForPhaseCompletion = sufficient;
        return descriptor;
    }

    private TutorialTracker LoadScene(GameFlags flags, Responder responder)
    {
        SceneRegistry.Register("Tutorial", scene =>
        {
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            GameObject phasesObject = new GameObject("Phases");
            phasesObject.transform.SetParent(prefabs.transform, false);
            TutorialPhasesDescriptor phases = phasesObject.AddComponent<TutorialPhasesDescriptor>();
            phases.Phases.Add(new TutorialPhasesDescriptor.PhaseDescriptor { PhaseName = "first", Requirements = { Requirement("team"), Requirement("crystal") } });
            phases.Phases.Add(new TutorialPhasesDescriptor.PhaseDescriptor { PhaseName = "second", Requirements = { Requirement("map"), Requirement("shortcut", true) } });
            MMMTutorialInstaller installer = ScriptableObject.CreateInstance<MMMTutorialInstaller>();
            installer.tutorialPhases = phases;

            GameObject context = new GameObject("Context");
            context.AddComponent<SceneContext>().ScriptableObjectInstallers.Add(installer);
            GameStateInstaller state = context.AddComponent<GameStateInstaller>();
            state.Flags = flags;
            state.Responder = responder;
            TutorialActiveStateDispatcher dispatcher = new GameObject("Dispatcher").AddComponent<TutorialActiveStateDispatcher>();
            Set(dispatcher, "onInactive", true);
        });
        SceneManager.LoadSceneAsync("Tutorial", LoadSceneMode.Single);
        Engine.Run(2);
        return Object.FindObjectOfType<TutorialTracker>();
    }

    [Fact]
    public void TrackerWalksThePhasesAsTheGameStateChangesAndTheDispatcherFollows()
    {
        GameFlags flags = new GameFlags();
        Responder responder = new Responder();
        TutorialTracker tracker = LoadScene(flags, responder);

        Assert.Equal("first", tracker.ActivePhase.Current.PhaseName);
        Assert.Equal("team", tracker.GetActiveBeg<TutorialBegOpenCrystal>().CrystalBaseId);
        Assert.Equal(2, tracker.GetAllActiveBegs().Count);
        Assert.Null(tracker.GetActiveBeg<TutorialBegNavigateToScene>());
        Assert.Equal(1, responder.Count);

        flags.Set.Add("team");
        Engine.Step();
        Assert.Equal("crystal", tracker.GetActiveBeg<TutorialBegOpenCrystal>().CrystalBaseId);
        flags.Set.Remove("team");
        Engine.Step();
        Assert.Equal("team", tracker.GetActiveBeg<TutorialBegOpenCrystal>().CrystalBaseId);

        flags.Set.Add("team");
        flags.Set.Add("crystal");
        Engine.Step();
        Assert.Equal("second", tracker.ActivePhase.Current.PhaseName);
        Assert.Equal(3, tracker.GetActiveBeg<TutorialBegEquipNumCharacters>().NumberOfCharactersToEquip);
        Assert.Equal(2, responder.Count);

        flags.Set.Add("shortcut");
        Engine.Step();
        Assert.True(tracker.IsComplete.Current);
        Assert.Null(tracker.ActivePhase.Current);
        Assert.Null(tracker.GetActiveBeg<TutorialBegOpenCrystal>());
        Assert.Empty(tracker.GetAllActiveBegs());
        Assert.Equal(3, responder.Count);
    }

    [Fact]
    public void ProgressComesBackFromTheGameStateAndForceFinishSatisfiesEveryRequirement()
    {
        GameFlags flags = new GameFlags();
        flags.Set.Add("team");
        flags.Set.Add("crystal");
        Responder responder = new Responder();
        TutorialTracker tracker = LoadScene(flags, responder);
        Assert.Equal("second", tracker.ActivePhase.Current.PhaseName);
        Assert.Equal("map", ((FlagRequirement)tracker.CurrentRequirement.Current).GetBeg<TutorialBegOpenCrystal>().CrystalBaseId);

        tracker.ForceFinishAllPhases();
        Assert.True(tracker.IsComplete.Current);
        Assert.Contains("map", flags.Set);
        Assert.Contains("shortcut", flags.Set);
        Assert.Equal(2, responder.Count);
    }
}
