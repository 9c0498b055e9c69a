/// <summary>
/// Supplies an API key string to whatever consumes this interface.
/// </summary>
public interface ISuperSonicAPIKey
{
    string APIKey { get; }
}
