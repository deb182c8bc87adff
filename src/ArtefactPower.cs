/// <summary>
/// What an artefact or a dungeon spell does. There is no p13.
/// </summary>
public enum ArtefactPower
{
	p1_criticalStrike,
	p2_reduceEnemySTR,
	p3_healAfterAttack,
	p4_poison,
	p5_reflectAttack,
	p6_fireball,
	p7_stun,
	p8_doubleHit,
	p9_demoralize,
	p10_hitMonstersAround,
	p11_hitNewlyAppearedMonsters,
	p12_seeingEye,
	p14_block,
	p15_massAttack,
	p16_heal,
	p17_shield,
	p18_massStun,
	p19_thorsHammer,
	p20_lokisSpell,
	p21_reincarnate,
	p22_instant_death,
	p23_shield_when_under,
	malus01_poisonCloud,
	spell_rage1,
	spell_rage2,
	spell_shield1
}
