/*
 * Turns battle and board events into sound. On initialization it subscribes to the grid's match
 * and tile-move events, the battle-end event, both teams' character-death events and the right
 * team's character-switch event, then starts background music. Each handler picks one of the
 * inspector-assigned clips and hands it to the injected audio player, on the Gameplay mixer group
 * except for the no-winner clip, which uses Menu. Background music is chosen and loaded
 * asynchronously in a coroutine. It is chosen again each time the right team switches character,
 * because one of its sources is that team's current character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.Assertions;

public class MatchSoundManager : SwitchBladeInitializableBehaviour
{
    /// <summary>
    /// Filled by the injection framework; Initialized and the handlers dereference these without
    /// null checks.
    /// </summary>
    [SwitchBladeInject]
    private IEncounterInstance encounterInstance;
    [SwitchBladeInject]
    private IGridInfo gridInfo;
    [SwitchBladeInject]
    private AudioPlayer audioPlayer;
    [SwitchBladeInject]
    private CombatDirector combatDirector;
    [SwitchBladeInject]
    private CombatSystem combatSystem;
    [SwitchBladeInject]
    private IAssetRetrievalService assetRetrievalService;

    /// <summary>
    /// Assigned in the Unity inspector. The three match clips are chosen by the size of the largest
    /// matched group, and the rest by battle and character events.
    /// </summary>
    [SerializeField]
    private AudioClip match3Clip;
    [SerializeField]
    private AudioClip match4Clip;
    [SerializeField]
    private AudioClip match5Clip;
    [SerializeField]
    private AudioClip tileSwapClip;
    [SerializeField]
    private AudioClip playerWinClip;
    [SerializeField]
    private AudioClip playerLoseClip;
    [SerializeField]
    private AudioClip noTeamWinClip;
    [SerializeField]
    private AudioClip aiLosesCharacterClip;
    [SerializeField]
    private AudioClip playerLosesCharacterClip;
    [SerializeField]
    private AudioClip defeatMusic;
    [SerializeField]
    private AudioClip victoryMusic;

    protected override void Initialized()
    {
        base.Initialized();

        gridInfo.GridEvents.OnMatchHandler += GridEvents_OnMatchHandler;
        gridInfo.GridEvents.OnTileMovedHandler += GridEvents_OnTileMovedHandler;
        combatDirector.OnBattleEnd += CombatDirector_OnBattleEnd;
        combatSystem.LeftTeamFacade.CombatTeam.OnCharacterDead += LeftCombatTeam_OnCharacterDead;
        combatSystem.RightTeamFacade.CombatTeam.OnCharacterDead += RightCombatTeam_OnCharacterDead;
        // Only the right team's switches restart the music, which fits the music lookup reading
        // the right team's current character.
        combatSystem.RightTeamFacade.CombatTeam.OnCharacterSwitch += CombatTeam_OnCharacterSwitch;
        // Started as a coroutine because loading the chosen clip yields until the asset request is
        // done.
        StartCoroutine(PlayBackgroundMusic());
    }

    private void CombatTeam_OnCharacterSwitch(CharacterController characterSwitchedFrom, CharacterController characterSwitchTo, CharacterSwitchReason reason)
    {
        // Each switch starts a new coroutine, which looks up music again from the newly current
        // right-team character.
        StartCoroutine(PlayBackgroundMusic());
    }

    /// <summary>
    /// Picks music in priority order: first a scripting override that has an asset path, then the
    /// right team's current character's own music, then a random entry from the environment's list.
    /// If none of these applies, nothing plays and the music already playing is left alone.
    /// </summary>
    private IEnumerator PlayBackgroundMusic()
    {
        IWeakAssetReference audioClipWeakRef = null;
        var backgroundMusics = encounterInstance.EncounterEnvironment.BackgroundMusicWeakReferences;
        // Each test short-circuits, so the override's path is checked only when scripting and the
        // reference both exist.
        if (encounterInstance.EncounterScripting != null && encounterInstance.EncounterScripting.BackgroundMusicOverrideWeakReference != null && encounterInstance.EncounterScripting.BackgroundMusicOverrideWeakReference.HasAssetPath)
        {
            audioClipWeakRef = encounterInstance.EncounterScripting.BackgroundMusicOverrideWeakReference;
        }
        else if (combatSystem.RightTeamFacade.CombatTeam.CurrentCombatCharacter.Representation.CharacterBase.CharacterBackgroundMusicWeakReference.HasAssetPath)
        {
            audioClipWeakRef = combatSystem.RightTeamFacade.CombatTeam.CurrentCombatCharacter.Representation.CharacterBase.CharacterBackgroundMusicWeakReference;
        }
        else if (backgroundMusics.Count > 0)
        {
            // Random.Range with int arguments excludes the maximum, so with 3 entries the index is
            // 0, 1 or 2.
            audioClipWeakRef = backgroundMusics[UnityEngine.Random.Range(0, backgroundMusics.Count)];
        }
        if (audioClipWeakRef != null)
        {
            var resourceRequest = assetRetrievalService.LoadAssetFromWeakReferenceAsync<AudioClip>(audioClipWeakRef);
            // The coroutine yields the request before reading its asset, so the clip is read only
            // after loading.
            yield return resourceRequest;
            audioPlayer.PlayMusic((AudioClip)resourceRequest.asset, true);
        }
    }

    /// <summary>
    /// Both death handlers ignore which character died and pass their whole team, so the sound
    /// depends only on that team's type.
    /// </summary>
    private void LeftCombatTeam_OnCharacterDead(CharacterController deadCharacter)
    {
        CombatTeamDead(combatSystem.LeftTeamFacade.CombatTeam);
    }

    private void RightCombatTeam_OnCharacterDead(CharacterController deadCharacter)
    {
        CombatTeamDead(combatSystem.RightTeamFacade.CombatTeam);
    }

    /// <summary>
    /// A team whose type is neither AI nor Player plays no sound.
    /// </summary>
    private void CombatTeamDead(ICombatTeam combatTeam)
    {
        if (combatTeam.TeamType == TeamType.AI)
        {
            audioPlayer.PlayClip(aiLosesCharacterClip, AudioMixerGroup.Gameplay);
        }
        else if (combatTeam.TeamType == TeamType.Player)
        {
            audioPlayer.PlayClip(playerLosesCharacterClip, AudioMixerGroup.Gameplay);
        }
    }

    /// <summary>
    /// A null winner means no team won. A Player winner gets the win clip and victory music, and
    /// any other team type, not only AI, gets the lose clip and defeat music.
    /// </summary>
    private void CombatDirector_OnBattleEnd(ICombatTeam winningTeam)
    {
        if (winningTeam == null)
        {
            audioPlayer.PlayClip(noTeamWinClip, AudioMixerGroup.Menu);
        }
        else if (winningTeam.TeamType == TeamType.Player)
        {
            audioPlayer.PlayClip(playerWinClip, AudioMixerGroup.Gameplay);
            audioPlayer.PlayMusic(victoryMusic, false);
        }
        else
        {
            audioPlayer.PlayClip(playerLoseClip, AudioMixerGroup.Gameplay);
            audioPlayer.PlayMusic(defeatMusic, false);
        }
    }

    /// <summary>
    /// The cascade flag is ignored, so every reported tile move plays the swap clip.
    /// </summary>
    private void GridEvents_OnTileMovedHandler(bool cascade)
    {
        audioPlayer.PlayClip(tileSwapClip, AudioMixerGroup.Gameplay);
    }

    /// <summary>
    /// Plays one clip per match event, sized by the largest group among the matched tile IDs.
    /// Example: groups of 3 and 4 give biggestMatch 4 and the match4 clip.
    /// </summary>
    private void GridEvents_OnMatchHandler(IEnumerable<Cell> matchingCells, Dictionary<TileID, IEnumerable<Tile>> tileIDMatches)
    {
        int biggestMatch = 0; 
        foreach (var tileIDMatch in tileIDMatches)
        {
            int matchCount = tileIDMatch.Value.Count();
            if (matchCount > biggestMatch)
            {
                biggestMatch = matchCount;
            }
        }

        // An empty dictionary leaves biggestMatch at 0, which also plays the match3 clip; any size
        // of 5 or more plays the match5 clip.
        if (biggestMatch <= 3)
        {
            audioPlayer.PlayClip(match3Clip, AudioMixerGroup.Gameplay);
        }
        else if (biggestMatch == 4)
        {
            audioPlayer.PlayClip(match4Clip, AudioMixerGroup.Gameplay);
        }
        else if (biggestMatch >= 5)
        {
            audioPlayer.PlayClip(match5Clip, AudioMixerGroup.Gameplay);
        }
    }
}
