using UnityEngine;
using Xunit;
using Zenject;

public class CameraShakeTests : EngineTest
{
    [Fact]
    public void AHitShakesTheBattleCameraAndTheShakeDecaysAway()
    {
        SceneContext context;
        BattleScene.QuickPlayBattle(out context);
        Transform camera = Camera.main.transform;
        Transform debug = context.Container.Resolve<CombatDebug>().transform;
        Press(debug.parent.Find("Toggle"));
        Engine.Run(30);
        Vector3 rest = camera.position;

        Press(debug.Find("Enemy/DamageCharacter"));
        float shake = 0f;
        for (int i = 0; i < 6; i++)
        {
            Engine.Step();
            shake = Mathf.Max(shake, Vector3.Distance(camera.position, rest));
        }
        Assert.True(shake > 0.1f);
        Engine.RunFor(1f);
        Assert.Equal(0f, Vector3.Distance(camera.position, rest), 3);
    }
}
