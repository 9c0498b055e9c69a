/// <summary>
/// Builds and returns a string on demand.
/// </summary>
public interface IStringConstructor
{
    string GenerateString();
}
