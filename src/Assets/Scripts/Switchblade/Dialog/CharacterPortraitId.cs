namespace DALRARA.SwitchBlade.Dialog
{
	/// <summary>
	/// Identifies the character whose portrait and name go with a dialog payload, and which way the portrait faces.
	/// </summary>
	public struct CharacterPortraitId
	{
		public string CharacterId;
		public bool OrientedRight;

		public CharacterPortraitId (string characterId, bool orientedRight)
		{
			CharacterId = characterId;
			OrientedRight = orientedRight;
		}
	}
}
