/*
 * A character portrait that can flip its orientation and be finished.
 */
namespace DALRARA.SwitchBlade.Dialog
{
    public interface ICharacterPortrait
    {
        void ChangeOrientation(bool orientedRight);

        void Finish();
    }
}
