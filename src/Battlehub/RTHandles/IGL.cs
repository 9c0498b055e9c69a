/*
 * Marks anything that can draw itself when its single Draw method is called.
 */
namespace Battlehub.RTHandles
{
    public interface IGL
    {
        void Draw();
    }
}
