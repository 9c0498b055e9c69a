/// <summary>
/// Supplies a user ID string to whatever consumes this interface.
/// </summary>
public interface ISuperSonicUserID
{
    string UserID { get; }
}
