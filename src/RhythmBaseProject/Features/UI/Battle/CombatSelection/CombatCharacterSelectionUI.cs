/*
 * Button for one team member. The factory loads the prefab, parents it and sets it up, which
 * spawns that character's spine avatar inside spineRect and makes a click request a manual switch
 * to that character.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CombatCharacterSelectionUI : SwitchBladeInitializableBehaviour
{
    [SerializeField] Button button;
    [SwitchBladeInject] TeamFacade teamFacade;
    [SerializeField] public RectTransform spineRect;
    [SwitchBladeInject] FillableSlotAvatarSpine.Factory spineFactory;

    
    bool CheckFramerate()
    {
        // A rate taken from a single frame: a deltaTime of 0.01 gives 100, which is above a target
        // of 60.
        float fps = 1 / Time.deltaTime;
        return fps > Application.targetFrameRate;
    }
     
    
    void SetupForCharacter(CombatCharacterInstance combatCharacterInstance)
    {
      spineFactory.Create(combatCharacterInstance.Representation.CharacterBase.SpineResourcePath,
          combatCharacterInstance.Representation.CharacterBase.SpineZoomUI, 
          combatCharacterInstance.Representation.CharacterBase.SpineOffsetUI, spineRect);
      
      button.onClick.AddListener(() =>
      {
          // The lambda captures the instance, so each button keeps asking for the character it was
          // built for.
          teamFacade.CombatTeam.TrySwitchCharacter(combatCharacterInstance, CharacterSwitchReason.Manual);
      });
    }

    public class Factory : IFactory<Transform, CombatCharacterInstance, CombatCharacterSelectionUI>
    {
        [SwitchBladeInject] IInstantiator instantiator;

        public CombatCharacterSelectionUI Create(Transform parent, CombatCharacterInstance combatCharacterInstance)
        {
            var instance =
                instantiator.InstantiatePrefabResourceForComponent<CombatCharacterSelectionUI>("Prefabs/UI/CombatCharacterSelectionButton");
            // Passing false keeps the prefab's local layout rather than its world position.
            instance.transform.SetParent(parent, false);
            instance.SetupForCharacter(combatCharacterInstance);
            return instance;
        }
    }
}
