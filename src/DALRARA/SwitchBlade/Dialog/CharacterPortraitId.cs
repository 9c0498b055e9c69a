namespace DALRARA.SwitchBlade.Dialog
{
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
