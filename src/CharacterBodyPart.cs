/// <summary>
/// The parts of the character that EquipCharacter.SetBodypartColor tints.
/// </summary>
public enum CharacterBodyPart
{
	eyesOnly,
	wholeBody
}
