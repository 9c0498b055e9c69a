/*
 * Says where a dropped item goes: nowhere, last child, or before or after a sibling.
 */
namespace Battlehub.UIControls
{
    public enum ItemDropAction
    {
        None,
        SetLastChild,
        SetPrevSibling,
        SetNextSibling
    }
}
