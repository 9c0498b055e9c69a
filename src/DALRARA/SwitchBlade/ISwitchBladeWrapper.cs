/*
 * Try-resolve lookup of a T, optional by default and keyed by an identifier.
 */
namespace DALRARA.SwitchBlade
{
    public interface ISwitchBladeWrapper
    {
        bool TryResolve<T>(out T result, bool optional = true, object identifier = null);
    }
}
