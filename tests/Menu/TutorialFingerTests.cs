using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class TutorialFingerTests : EngineTest
{
    public TutorialFingerTests()
    {
        Program.Setup(DataPath);
    }

    [Fact]
    public void AFreshSavesTutorialTabGetsAPointyFingerWhileTheTrayIsUpAndItIsNotCurrent()
    {
        SceneManager.LoadScene("SceneStart");
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900));
        ProgramBoot.Scene("SceneBootstrap").Resolve<Inventory>().EquipCharacter(1, null);
        Engine.Reset(DataPath);
        Program.Setup(DataPath);
        SceneManager.LoadScene("SceneStart");
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900));
        PanelNavigationController navigation = ProgramBoot.Scene("SceneMenu").Resolve<PanelNavigationController>();
        Assert.True(Engine.RunUntil(() => navigation.NavOverlay != null && !navigation.NonInteractive, 300));

        NavigablePanelScriptable tab = Object.FindObjectOfType<TutorialTracker>().GetActiveBeg<TutorialBegNavigateToMenuTab>().Tab;
        NavigationTrayButton button = navigation.NavOverlay.GetTrayButtonTransform(tab).GetComponent<NavigationTrayButton>();
        Vector3 spot = new Vector3(120f, 40f, 0f);
        button.pointyFingerLocation.position = spot;
        System.Func<bool> pointed = () => Object.FindObjectsOfType<PointyFinger>().Any(f => f.Hand.position == spot);
        Engine.Run(30);
        Assert.False(pointed());

        navigation.ChangePanel(ProgramBoot.Scene("SceneBootstrap").Resolve<List<NavigablePanelScriptable>>().First(p => p.name == "Play"));
        Assert.True(Engine.RunUntil(pointed, 300));
        PointyFinger finger = Object.FindObjectsOfType<PointyFinger>().First(f => f.Hand.position == spot);
        Assert.Equal(navigation.NavOverlay.GetComponent<CanvasCameraDepthHandler>().Layer + 1, finger.Canvas.sortingOrder);

        navigation.NavOverlay.RequestTray(10, false, false);
        Assert.True(Engine.RunUntil(() => !pointed(), 300));
    }
}
