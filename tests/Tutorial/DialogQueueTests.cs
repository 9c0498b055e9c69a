using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.Dialog.Test;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.AnimParameters;
using DALRARA.SwitchBlade.Util.Lenses;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DialogQueueTests : EngineTest
{
    private DialogQueueTest sceneTest;

    private GameObject BuildDialogBox()
    {
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject box = Child(prefabs, "DialogBox");
        box.AddComponent<DialogQueueInstaller>();

        TextMeshProUGUI name = Child(box, "Name").AddComponent<TextMeshProUGUI>();
        box.AddComponent<DialogNameDisplayer>().Text = name;
        DialogPortraitDisplayer portraits = box.AddComponent<DialogPortraitDisplayer>();
        portraits.PortraitParent = (RectTransform)Child(box, "Portrait").transform;

        GameObject textObject = Child(box, "Text");
        TextDisplayer text = textObject.AddComponent<TextDisplayer>();
        text.Text = textObject.AddComponent<TextMeshProUGUI>();
        text.CharactersPerSecond = 30f;
        box.AddComponent<DialogTextSequencer>().TextDisplayer = text;

        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.AddState("Visible", 0.1f);
        controller.AddState("Hidden", 0.1f);
        controller.SetDefaultState(0, "Hidden");
        controller.AddTransition(null, "QueueIsHidden", false, "Visible");
        controller.AddTransition(null, "QueueIsHidden", true, "Hidden");
        Animator animator = box.AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        DialogMecanimSequencer mecanim = box.AddComponent<DialogMecanimSequencer>();
        mecanim.QueueIsHidden = new AnimParameterSelector { Parent = animator, Name = "QueueIsHidden" };
        mecanim.FullyVisibleState = new AnimStateHandle { Parent = animator, StateName = "Visible" };
        mecanim.FullyInvisibleState = new AnimStateHandle { Parent = animator, StateName = "Hidden" };

        DialogConditionChangeScale scale = box.AddComponent<DialogConditionChangeScale>();
        scale.Condition = DisplayCondition.OrientedRight;
        scale.Transforms = new List<Transform> { portraits.PortraitParent };
        DialogConditionChangeTMPAlignment align = box.AddComponent<DialogConditionChangeTMPAlignment>();
        align.Condition = DisplayCondition.OrientedRight;
        align.TextBoxes.Add(name);
        DialogConditionChangeLayout layout = box.AddComponent<DialogConditionChangeLayout>();
        layout.Condition = DisplayCondition.OrientedRight;
        layout.LayoutGroups.Add(Child(box, "Row").AddComponent<VerticalLayoutGroup>());
        DialogConditionChangeParent parent = box.AddComponent<DialogConditionChangeParent>();
        parent.Condition = DisplayCondition.OrientedRight;
        parent.Transforms = new List<Transform> { name.transform };
        parent.DefaultParent = Child(box, "Left").transform;
        parent.MeetsConditionParent = Child(box, "Right").transform;
        DialogConditionChangeEnabled pausedBadge = box.AddComponent<DialogConditionChangeEnabled>();
        pausedBadge.Condition = DisplayCondition.PausesGame;
        pausedBadge.GameObjects.Add(Child(box, "PausedBadge"));
        return box;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private DialogQueue LoadTestScene(params DialogQueueTest.TestDialog[] dialogs)
    {
        SceneRegistry.Register("DialogQueueTestScene", scene =>
        {
            GameObject context = new GameObject("Context");
            context.AddComponent<Zenject.SceneContext>();
            DialogQueueTestInstaller installer = context.AddComponent<DialogQueueTestInstaller>();
            installer.Prefab = BuildDialogBox();
            installer.Portraits.Add(new DialogQueueTestInstaller.DialogQueueTestPortrait { PortraitId = "hero", Sprite = Resources.Load<Sprite>("Portraits/hero") });
            GameObject overlay = new GameObject("Overlay");
            overlay.AddComponent<DialogShowHide>().Group = overlay.AddComponent<CanvasGroup>();
            sceneTest = new GameObject("Test").AddComponent<DialogQueueTest>();
            sceneTest.dialogs.AddRange(dialogs);
        });
        SceneManager.LoadSceneAsync("DialogQueueTestScene", LoadSceneMode.Single);
        Engine.Run(2);
        return Field<DialogQueue>(sceneTest, "queue");
    }

    private static DialogPayload Line(string text, bool blocks = false, bool pauses = false)
    {
        return new DialogPayload(blocks, pauses, null, new BasicActionResponse<DialogMarkupText>(new DialogMarkupText(text)));
    }

    private static string Shown(DialogQueue queue)
    {
        return queue.GetComponentInChildren<TextDisplayer>().Text.text;
    }

    [Fact]
    public void TestSceneShowsPayloadsInOrderThroughThePresenters()
    {
        DialogQueue queue = LoadTestScene(
            new DialogQueueTest.TestDialog { MarkupText = "Hi <b>there</b>, hero", CharacterId = "hero", OrientedLeft = true, PausesGame = true },
            new DialogQueueTest.TestDialog { MarkupText = "Bye", CharacterId = "hero", OrientedLeft = false, DelayBeforeEnqueuing = 0.1f, MaxDuration = 0.2f });
        GameObject box = queue.gameObject;
        CanvasGroup group = Object.FindObjectOfType<DialogShowHide>().Group;
        TimeDilationManager time = Object.FindObjectOfType<TimeDilationManager>();

        Engine.Step();
        Assert.Equal(DialogQueueState.Visible, queue.CurrentState.Current);
        Assert.Equal(1f, group.alpha);
        Assert.Equal("hero", box.transform.Find("Right").GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal(TextAnchor.MiddleRight, box.GetComponentInChildren<VerticalLayoutGroup>().childAlignment);
        Assert.Equal(TextAlignmentOptions.Right, box.GetComponentInChildren<DialogConditionChangeTMPAlignment>().TextBoxes[0].alignment);
        Assert.Equal(-1f, box.transform.Find("Portrait").localScale.x);
        Assert.Equal(1, box.transform.Find("Portrait").childCount);
        Assert.True(box.transform.Find("PausedBadge").gameObject.activeSelf);
        Assert.Equal(0f, time.CurrentTargetTimeScale);

        Engine.RunUntil(() => Shown(queue).Length > 0, 30);
        Assert.StartsWith("H", Shown(queue));
        Assert.NotEqual("Hi <b>there</b>, hero", Shown(queue));
        queue.TryAdvanceNow();
        Engine.Step();
        Engine.Step();
        Assert.Equal("Hi <b>there</b>, hero", Shown(queue));
        queue.TryAdvanceNow();
        Engine.RunUntil(() => Shown(queue) == "Bye", 60);
        Assert.Equal(TextAnchor.MiddleLeft, box.GetComponentInChildren<VerticalLayoutGroup>().childAlignment);
        Assert.Equal(1f, box.transform.Find("Portrait").localScale.x);
        Assert.False(box.transform.Find("PausedBadge").gameObject.activeSelf);
        Assert.NotEqual(0f, time.CurrentTargetTimeScale);

        Engine.RunUntil(() => queue.CurrentState.Current == DialogQueueState.Hidden, 120);
        Assert.Equal(DialogQueueState.Hidden, queue.CurrentState.Current);
        Assert.Equal(0f, group.alpha);
        Assert.True(box.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hidden"));
    }

    [Fact]
    public void InterruptsBlocksAndPromisesHoldTheQueueAsEachPayloadSays()
    {
        DialogQueue queue = LoadTestScene();
        IPendingDialog first = queue.EnqueueDialog(Line("first", blocks: true));
        IPendingDialog second = queue.EnqueueDialog(Line("second"));
        Engine.RunUntil(() => Shown(queue) == "first", 60);
        Assert.True(first.HasStarted.IsResolved());
        Assert.True(second.HasStarted.IsPending());

        queue.TryAdvanceNow();
        Engine.Run(10);
        Assert.Equal("first", Shown(queue));
        Assert.True(first.HasFinished.IsPending());

        IPendingDialog urgent = queue.EnqueueInterruptingDialog(Line("urgent"));
        Engine.RunUntil(() => Shown(queue) == "urgent", 60);
        Assert.True(first.HasFinished.IsResolved());
        Assert.True(second.HasStarted.IsResolved() && second.HasFinished.IsResolved());

        ILens noAdvance = queue.BlockUserAdvancement();
        queue.TryAdvanceNow();
        Engine.Run(10);
        Assert.True(urgent.HasFinished.IsPending());
        noAdvance.Finish();

        ILens holdNew = queue.BlockDisplayingNewPayloads();
        IPendingDialog later = queue.EnqueueDialog(Line("later"));
        queue.TryAdvanceNow();
        Engine.Run(10);
        Assert.True(later.HasStarted.IsPending());
        Assert.Equal("urgent", Shown(queue));
        holdNew.Finish();
        Engine.RunUntil(() => Shown(queue) == "later", 60);
        Assert.True(urgent.HasFinished.IsResolved());
        queue.TryAdvanceNow();
        Engine.RunUntil(() => later.HasFinished.IsResolved(), 60);
        Assert.Equal(DialogQueueState.Hidden, queue.CurrentState.Current);
    }
}
