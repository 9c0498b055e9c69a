using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialFingerTests : EngineTest
{
    public TutorialFingerTests()
    {
        Program.Setup(DataPath);
    }

    [Fact]
    public void TheTutorialsTabGetsAPointyFingerOnItsTrayButtonWhileItIsNotCurrent()
    {
        PanelNavigationController navigation = ProgramBoot.Start();
        NavigableHomePanel home = (NavigableHomePanel)navigation.CurrentPanel;
        System.Func<NavigationTrayButton, bool> pointed = b => Object.FindObjectsOfType<PointyFinger>().Any(f => f.Hand.position == b.pointyFingerLocation.position);
        NavigationTrayButton homeButton = navigation.NavOverlay.GetTrayButtonTransform(Object.FindObjectOfType<TutorialTracker>().GetActiveBeg<TutorialBegNavigateToMenuTab>().Tab).GetComponent<NavigationTrayButton>();
        homeButton.pointyFingerLocation.position = new Vector3(20f, 40f, 0f);
        Engine.Run(30);
        Assert.False(pointed(homeButton));

        ProgramBoot.OpenTheStarterCrystal(home);
        NavigablePanelScriptable tab = Object.FindObjectOfType<TutorialTracker>().GetActiveBeg<TutorialBegNavigateToMenuTab>().Tab;
        NavigationTrayButton button = navigation.NavOverlay.GetTrayButtonTransform(tab).GetComponent<NavigationTrayButton>();
        button.pointyFingerLocation.position = new Vector3(120f, 40f, 0f);
        Assert.True(Engine.RunUntil(() => pointed(button) && !navigation.NonInteractive, 900));
        PointyFinger finger = Object.FindObjectsOfType<PointyFinger>().First(f => f.Hand.position == button.pointyFingerLocation.position);
        Assert.Equal(navigation.NavOverlay.GetComponent<CanvasCameraDepthHandler>().Layer + 1, finger.Canvas.sortingOrder);

        ProgramBoot.EquipTheTeam(navigation);
        Assert.True(Engine.RunUntil(() => !pointed(button), 300));
    }
}
