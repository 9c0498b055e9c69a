using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

/// <summary>
/// The negative execution order runs this before default scripts, so the camera rect is set early
/// in the frame.
/// </summary>
[DefaultExecutionOrder(-2)]
public class CombatViewportAdjuster : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject] TileBackingUI backingUi;
    [SwitchBladeInject] MatchCameraProvider cameraProvider;
    [SwitchBladeInject] EnvironmentManager environmentManager;
    [SwitchBladeInject] AspectCorrectedFrameFactory frameFactory;
    
    //Depend on the base canvas being enabled so at minimum we have all camera frames available to watch for changes
    [SerializeField] RectTransformCameraOverrideHandle baseCameraHandle;
    Rect baseViewportSize;

    ObservableStruct<Vector2> cameraSize = new ObservableStruct<Vector2>();
    public IObservableValue<Vector2> CombatCameraSize
    {
        get
        {
            // Initializes on demand so callers reading before initialization still get a computed
            // size.
            Initialize();
            return cameraSize;
        }
    }

    protected override void Initialized()
    {
        baseViewportSize = cameraProvider.CombatCamera.rect;
        UpdateRect();
        // The camera frame is rebuilt whenever the combat environment changes.
        environmentManager.CurrentCombatEnvironmentFacade.OnValueChanged += UpdateRect;
        UpdateState();
    }

    void UpdateRect()
    {
        baseCameraHandle.rectTransform = frameFactory.Create(environmentManager.CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController.BaseMatchCameraRectTransform);
    }
    
    // This breaks the event up a little, but it does ensure that all camera changes have been settled.
    void LateUpdate()
    {
        UpdateState();
    }

    void UpdateState()
    {

        var normalizedBattleArea = backingUi.NormalizedBattleArea;
        // Assigns only when the rect differs, avoiding a redundant camera update every frame.
        if (cameraProvider.CombatCamera.rect != normalizedBattleArea)
        {
            cameraProvider.CombatCamera.rect = normalizedBattleArea;
        }

        //It's expected that the camera rect doesn't change outside of this script , so as long as we're sorted at the start of the frame, 
        // we can just emit the calculated rect/size data.
        var newSize = new Vector2(cameraProvider.CombatCamera.pixelWidth, cameraProvider.CombatCamera.pixelHeight);
        cameraSize.UpdateValue(newSize);
    }
}
