/*
 * Test harness that drives a character from public button-style methods. Punch and Special replay
 * a random cached command object on the character controller. SpeedUp and SpeedDown adjust a speed
 * lens obtained in Start and echo its value to an optional text label.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TestCharacterAnimationQueueSystem : MonoBehaviour
{
    public CharacterController  characterSystem;

    public CharacterSpineAnimation characterSpineAnimation;

    public Text                  speedOutput;
    private CharacterSpeedLens     characterActionSpeed;
    public AttackRhythmSystem arSys;
    public float speedUpAmount = 0.2f, speedDownAmount = 0.2f;

    /// <summary>
    /// Only used for the label written in Start; the speed methods report the lens value instead.
    /// </summary>
    private float currentSpeed = 1;

    public List<GameObject> PunchLogics   = new List<GameObject>();
    public List<GameObject> SpecialLogics = new List<GameObject>();

    public void PowerUp()
    {

    }

    public void Awake()
    {
    }

    public void Start()
    {
        this.characterActionSpeed = this.characterSystem.ChangeSpeed(0f);
        ChangeSpeedOutputText("Speed: " + this.currentSpeed.ToString());
    }

    public void Punch()
    {

        // Random.Range with int bounds excludes the upper bound, so with 3 entries the index is 0,
        // 1 or 2; the list must not be empty.
        var characterGameObject = PunchLogics[Random.Range(0, PunchLogics.Count)];
        this.characterSystem.PerformCommandFromCache(characterGameObject, 0);
    }

    public void Special()
    {
        var characterGameObject = SpecialLogics[Random.Range(0, SpecialLogics.Count)];
        this.characterSystem.PerformCommandFromCache(characterGameObject, 1);
    }

    public void SpeedUp()
    {
        // The new value is computed from the lens's current SpeedValue, so repeated presses add up
        // in steps of speedUpAmount.
        this.characterActionSpeed.ChangeSpeedDeltaValue(this.characterActionSpeed.SpeedValue + this.speedUpAmount);

        ChangeSpeedOutputText("Speed: " + this.characterActionSpeed.SpeedValue);
    }

    public void SpeedDown()
    {
        this.characterActionSpeed.ChangeSpeedDeltaValue(this.characterActionSpeed.SpeedValue - this.speedDownAmount);
        ChangeSpeedOutputText("Speed: " + this.characterActionSpeed.SpeedValue);
    }

    private void ChangeSpeedOutputText(string text)
    {
        if (this.speedOutput != null)
        {
            this.speedOutput.text = text;
        }
    }
}
