namespace DALRARA.SwitchBlade.Util.ReleaseBuildService
{
    public interface IReleaseBuildService
    {
        bool IsReleaseBuild { get; }
    }
}
