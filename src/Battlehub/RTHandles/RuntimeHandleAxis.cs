/*
 * Identifies which axis, plane, screen-space mode or free mode a runtime handle acts on.
 */
namespace Battlehub.RTHandles
{
    public enum RuntimeHandleAxis
    {
        None,

        X,
        Y,
        Z,
        XY,
        XZ,
        YZ,

        Screen,

        Free
    }

}
