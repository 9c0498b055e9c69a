/*
 * Try-get source for a property of type T, returning whether it succeeded.
 */
namespace DALRARA.SwitchBlade
{
    public interface IPropertySource<T>
    {
        bool TryGetProperty(out T result);
    }
}
