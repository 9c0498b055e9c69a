/*
 * Tries to focus a character portrait by ID and returns a lens for that focus.
 */
using DALRARA.SwitchBlade.Util.Lenses;

namespace DALRARA.SwitchBlade.Dialog
{
    public interface ICharacterFocusSystem
    {
        ILens TryFocusCharacter(CharacterPortraitId id);
    }
}
