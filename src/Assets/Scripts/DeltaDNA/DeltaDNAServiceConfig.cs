public class DeltaDNAServiceConfig
{
    public bool ResetUserId;
}
