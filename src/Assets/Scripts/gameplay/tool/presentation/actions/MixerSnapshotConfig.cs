/*
 * While enabled, holds an audio-manager snapshot lens for the configured mixer snapshot and
 * priority, and finishes it on disable.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.Audio;

public class MixerSnapshotConfig : SwitchBladeInitializableBehaviour {

    [SwitchBladeInject]
    AudioManager audioManager;
    SnapshotLens lens;

    [SerializeField]
    int priority;

    [SerializeField]
    AudioMixerSnapshot snapshot;

    protected override void OnEnable() {
        // Any lens still running from before is finished first, so this component keeps at most
        // one live lens.
        if (this.lens != null && !this.lens.IsFinished) {
            this.lens.Finish();
        }

        this.lens = audioManager.CreateSnapshotLens(this.priority, this.snapshot);
    }

    public void OnDisable() {
        if (this.lens != null && !this.lens.IsFinished) {
            this.lens.Finish();
        }
    }
}
