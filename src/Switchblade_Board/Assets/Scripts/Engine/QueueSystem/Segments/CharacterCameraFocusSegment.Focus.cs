using UnityEngine;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;

public partial class CharacterCameraFocusSegment
{
    Deferred segmentFinished = new Deferred();
    ILens focusLens;

    public IPromise SegmentFinished
    {
        get { return segmentFinished; }
    }

    public string SegmentName
    {
        get { return "CharacterCameraFocusSegment"; }
    }

    public void RegenerateSegment()
    {
        segmentFinished = new Deferred();
    }

    public void StartSegment()
    {
        OnQueueSegmentStarted?.Invoke();
        var focusSystem = Object.FindObjectOfType<CombatCameraFocusSystem>();
        if (focusSystem != null)
        {
            var id = new CharacterPortraitId(characterSystem.CombatCharacterInstance.Representation.CharacterBase.BaseID, characterSystem.Direction == Direction.Left);
            focusLens = focusSystem.TryFocusCharacter(id);
        }
        segmentFinished.Resolve();
        OnQueueSegmentFinished?.Invoke();
    }

    public void StopSegment()
    {
        LensUtilities.FlushLens(ref focusLens);
    }
}
