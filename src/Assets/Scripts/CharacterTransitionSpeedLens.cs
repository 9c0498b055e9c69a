/*
 * A transition speed value. CharacterController keeps these sorted and moves at the highest active
 * one.
 */
using DALRARA.SwitchBlade.Util.Lenses;

public class CharacterTransitionSpeedLens : Lens
{
    public float Speed;

    public CharacterTransitionSpeedLens(float speed)
    {
        Speed = speed;
    }
}
