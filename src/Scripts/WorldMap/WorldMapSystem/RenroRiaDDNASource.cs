/// <summary>
/// Two source values, Dev with value 0 and Live with value 1.
/// </summary>
public enum RenroRiaDDNASource {
	Dev = 0,
	Live = 1
}
