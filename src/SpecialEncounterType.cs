public enum SpecialEncounterType
{
	specialOffer,
	wizard,
	well,
	fountain,
	quest,
	teleport2floors,
	teleportToBottom
}
