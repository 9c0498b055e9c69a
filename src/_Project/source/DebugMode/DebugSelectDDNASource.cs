public class DebugSelectDDNASource : DebugSelectEnum<RenroRiaDDNASource>
{
	public RenroRiaDDNASource? SourceOverride
	{
		get { return Selected; }
	}
}
