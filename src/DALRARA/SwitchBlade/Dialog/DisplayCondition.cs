/*
 * Conditions on how a dialog is shown: its orientation, whether it pauses the game, and whether it
 * blocks advancement.
 */
namespace DALRARA.SwitchBlade.Dialog
{
    public enum DisplayCondition
    {
        OrientedRight,
        PausesGame,
        BlocksAdvancement
    }
}
