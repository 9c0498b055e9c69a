/*
 * Character location data for the left and right sides, plus a named animation runner that returns
 * a promise.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util.Promise;

public interface IMatchEnvironment
{
    EnvironmentCharacterLocationData CharacterLocationLeft { get; }
    EnvironmentCharacterLocationData CharacterLocationRight { get; }

    IPromise RunAnimation(string animationState);
}
