/// <summary>
/// Supplies the environment key and the collect and engage URLs for the analytics service.
/// </summary>
public interface IDeltaDNAConfigMapper
{
    string EnvironmentKey { get; }
    string CollectURL { get; }
    string EngageURL { get; }
}
