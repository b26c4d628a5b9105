// What a Modifier changes. The numbers matter: 20..23 are the throwables (MagicShooter picks its grenade
// by attEnum - 20), 32..42 the enchantments (Inventory: 32..34 add Str/Dex/Int, 35..37 add a random skill
// of category 1..3, PopUpScroll marks the oil line for 38 and 39), and PopUpScroll keeps values below 50.
public enum MoAtt
{
	/// <summary>
	/// Enchantments add the attribute 32 below them (enchStr - 32 = Str), so keep Str, Dex and Int
	/// at 0..2.
	/// </summary>
	Str = 0,
	Dex = 1,
	Int = 2,
	Armor = 3,
	MeleeSpeed = 4,
	RangedSpeed = 5,
	MeleeKnockback = 6,
	RangedKnockback = 7,
	MeleeCrit = 8,
	RangedCrit = 9,
	MeleeLifeSteal = 10,
	Money = 11,
	Invul = 12,
	PermanentFlamewalking = 13,
	FlavorText = 14,
	mapSecrets = 15,
	/// <summary>
	/// Keep the four throwables contiguous from 20. MagicShooter subtracts 20 to pick the grenade.
	/// </summary>
	throwable0 = 20,
	throwable1 = 21,
	throwable2 = 22,
	throwable3 = 23,
	enchStr = 32,
	enchDex = 33,
	enchInt = 34,
	enchRndSkillC1 = 35,
	enchRndSkillC2 = 36,
	enchRndSkillC3 = 37,
	enchBladeDmgLim = 38,
	enchMaceKnockbackLim = 39,
	enchBladeDmgPerm = 40,
	enchMaceKnockbackPerm = 41,
	transmute = 42
}
