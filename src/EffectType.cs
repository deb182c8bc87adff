/// <summary>
/// The bolt effect ArtefactsManager is playing; nothing comes first, as the field starts unset.
/// </summary>
public enum EffectType
{
	nothing,
	lightning,
	fireball,
	thorsHammer
}
