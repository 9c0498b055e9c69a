/*
 * Supplies the Comscore application ID and the project name.
 */
namespace DALRARA.SwitchBlade.ComscoreCMF
{
    public interface IComscoreCMFMapper
    {
        string ApplicationID { get; }
        string NameOfProject { get; }
    }
}
