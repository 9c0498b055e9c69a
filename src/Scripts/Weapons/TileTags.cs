public enum TileTags {
//Colour tags
	red,
	green,
	purple,
	blue,
	//effect tags
	mayhem,
//train tags
	ability = 10,
	/// <summary>
	/// Follows ability at 10, so advanceOnTap is 11; mayhem above is 4.
	/// </summary>
	advanceOnTap,
	fire = 100,
}
