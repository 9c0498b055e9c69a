using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class MatchRectToAspectRatio : SwitchBladeInitializableBehaviour
{
    [Inject]
    private RectTransform frame;

    [SwitchBladeInject]
    private MatchCameraProvider cameraProvider;

    private Vector2 baseSize;

    protected override void Initialized()
    {
        baseSize = frame.rect.size;
        UpdateFrame();
    }

    void LateUpdate()
    {
        if (IsInitialized)
        {
            UpdateFrame();
        }
    }

    void UpdateFrame()
    {
        float aspect = cameraProvider.CombatCamera.aspect;
        if (baseSize.x <= 0f || baseSize.y <= 0f || aspect <= 0f)
        {
            return;
        }
        Vector2 size = baseSize;
        if (size.x / size.y < aspect)
        {
            size.x = size.y * aspect;
        }
        else
        {
            size.y = size.x / aspect;
        }
        frame.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
        frame.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
    }
}
